namespace eIDSigner.Shared.Attributes;

/// <summary>
/// Names the message types that the service may send in reply to the marked request.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ResponsesAllowed(params Type[] value) : Attribute
{
    public Type[] Value { get; } = value;
}
