// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 work is
// handed on to the NuGet package Pkcs11Interop.
using Net.Pkcs11Interop.Common;

namespace Net.Sf.Pkcs11;

/// <summary>
/// A PKCS#11 call that the module answered with an error.
/// </summary>
public class TokenException(Wrapper.CKR errorCode, Exception innerException)
    : Exception($"PKCS#11 error {errorCode} (0x{(ulong)errorCode:X})", innerException)
{
    public Wrapper.CKR ErrorCode { get; } = errorCode;

    internal static T Wrap<T>(Func<T> call)
    {
        try
        {
            return call();
        }
        catch (Pkcs11Exception exception)
        {
            throw new TokenException((Wrapper.CKR)(ulong)exception.RV, exception);
        }
    }

    internal static void Wrap(Action call)
    {
        Wrap(() =>
        {
            call();
            return 0;
        });
    }
}
