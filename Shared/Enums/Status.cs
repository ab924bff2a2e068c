namespace eIDSigner.Shared.Enums;

/// <summary>
/// The kind of state that the view shows with a status message.
/// </summary>
public enum Status
{
    normal,
    busy,
    error
}
