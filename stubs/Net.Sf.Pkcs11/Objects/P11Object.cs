// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 work is
// handed on to the NuGet package Pkcs11Interop.
using Net.Pkcs11Interop.HighLevelAPI;

namespace Net.Sf.Pkcs11.Objects;

/// <summary>
/// An object found on the token.
/// </summary>
public class P11Object
{
    internal P11Object(IObjectHandle handle)
    {
        Handle = handle;
    }

    internal IObjectHandle Handle { get; }
}

public class Data : P11Object
{
    internal Data(IObjectHandle handle, ByteArrayAttribute value) : base(handle)
    {
        Value = value;
    }

    public ByteArrayAttribute Value { get; }
}

public class X509PublicKeyCertificate : P11Object
{
    internal X509PublicKeyCertificate(IObjectHandle handle, ByteArrayAttribute value) : base(handle)
    {
        Value = value;
    }

    public ByteArrayAttribute Value { get; }
}

public class PrivateKey : P11Object
{
    internal PrivateKey(IObjectHandle handle) : base(handle)
    {
    }
}
