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
    /// The eID card's module shows the card's answer-to-reset as a data object labelled ATR: this
    /// answers its value on the token of the open session with that handle, or an empty ATR when
    /// the token has none.
    /// </summary>
    public CK_ATR GetATR(ulong hSession)
    {
        byte[] atr = Session.Open[hSession].ReadData("ATR");
        return new CK_ATR { bytes = atr, length = (uint)atr.Length };
    }
}
