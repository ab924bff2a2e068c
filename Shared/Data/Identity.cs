namespace eIDSigner.Shared.Data;

/// <summary>
/// The identity of a card holder.
/// </summary>
public class Identity
{
}
