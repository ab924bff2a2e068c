// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 work is
// handed on to the NuGet package Pkcs11Interop.
using Net.Sf.Pkcs11.Wrapper;

namespace Net.Sf.Pkcs11;

public class Mechanism(CKM type)
{
    public CKM Type { get; } = type;
}
