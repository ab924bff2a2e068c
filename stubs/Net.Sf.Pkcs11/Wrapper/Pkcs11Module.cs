// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it).
namespace Net.Sf.Pkcs11.Wrapper;

/// <summary>
/// A card's answer-to-reset: the first length bytes are valid.
/// </summary>
public struct CK_ATR
{
    public byte[] bytes;
    public uint length;
}

/// <summary>
/// Module-level calls beyond PKCS#11.
/// </summary>
public class Pkcs11Module
{
    /// <summary>
    /// PKCS#11 has no call for a card's answer-to-reset, so the token of this stand-in has none
    /// and this answers an empty one.
    /// </summary>
    public CK_ATR GetATR(ulong hSession)
    {
        return new CK_ATR { bytes = [], length = 0 };
    }
}
