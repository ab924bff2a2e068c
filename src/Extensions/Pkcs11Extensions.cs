/*
 * Converts a PKCS#11 ATR into a trimmed byte array, then into hyphen-separated hex text.
 */
using System;
using System.Linq;
using Net.Sf.Pkcs11.Wrapper;

namespace eIDSigner.Extensions;

public static class Pkcs11Extensions
{
    /// <summary>
    /// The ATR buffer is fixed-size, so only the first length bytes are kept.
    /// </summary>
    public static byte[] GetBytes(this CK_ATR ckAtr) => ckAtr.bytes.Take((int)ckAtr.length).ToArray();

    /// <summary>
    /// BitConverter.ToString yields uppercase pairs joined by hyphens, for example bytes 0x3B and
    /// 0x8F give "3B-8F"; a zero length gives an empty string.
    /// </summary>
    public static string GetBytesString(this CK_ATR ckATR) => BitConverter.ToString(ckATR.GetBytes());
}
