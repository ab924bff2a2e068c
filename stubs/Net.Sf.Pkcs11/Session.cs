// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 work is
// handed on to the NuGet package Pkcs11Interop.
using System.Collections.Concurrent;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Sf.Pkcs11.Objects;
using Net.Sf.Pkcs11.Wrapper;
using InteropCKA = Net.Pkcs11Interop.Common.CKA;

namespace Net.Sf.Pkcs11;

/// <summary>
/// A session with the token of a slot.
/// </summary>
public class Session : IDisposable
{
    readonly ISession _session;
    Mechanism? _signMechanism;
    PrivateKey? _signKey;

    /// <summary>
    /// The sessions open now, by handle.
    /// </summary>
    internal static readonly ConcurrentDictionary<ulong, Session> Open = new();

    internal Session(ISession session)
    {
        _session = session;
        Open[session.SessionId] = this;
    }

    public ulong HSession => _session.SessionId;

    public void FindObjectsInit(P11Attribute[] attributes)
    {
        TokenException.Wrap(() => _session.FindObjectsInit(attributes.Select(attribute => attribute.ToObjectAttribute()).ToList()));
    }

    /// <summary>
    /// Gives the next objects found, each as the type that its object class calls for.
    /// </summary>
    public P11Object[] FindObjects(int maxObjectCount)
    {
        return TokenException.Wrap(() => _session.FindObjects(maxObjectCount).Select(CreateObject).ToArray());
    }

    public void FindObjectsFinal()
    {
        TokenException.Wrap(_session.FindObjectsFinal);
    }

    /// <summary>
    /// Keeps the mechanism and key for the next Sign, which hands both on to the module.
    /// </summary>
    public void SignInit(Mechanism mechanism, PrivateKey key)
    {
        _signMechanism = mechanism;
        _signKey = key;
    }

    public byte[] Sign(byte[] data)
    {
        if (_signMechanism == null || _signKey == null)
            throw new InvalidOperationException("SignInit was not called.");

        var mechanism = Module.Factories.MechanismFactory.Create((ulong)_signMechanism.Type);
        return TokenException.Wrap(() => _session.Sign(mechanism, _signKey.Handle, data));
    }

    /// <summary>
    /// The value of the first data object with this label, or an empty value when there is none.
    /// </summary>
    internal byte[] ReadData(string label)
    {
        FindObjectsInit([new ObjectClassAttribute(CKO.DATA), new CharArrayAttribute(CKA.LABEL) { Value = label.ToCharArray() }]);
        var found = FindObjects(1);
        FindObjectsFinal();
        return found.Length > 0 ? ((Data)found[0]).Value.Value ?? [] : [];
    }

    P11Object CreateObject(IObjectHandle handle)
    {
        var objectClass = (CKO)_session.GetAttributeValue(handle, [InteropCKA.CKA_CLASS])[0].GetValueAsUlong();
        return objectClass switch
        {
            CKO.DATA => new Data(handle, ReadValue(handle)),
            CKO.CERTIFICATE => new X509PublicKeyCertificate(handle, ReadValue(handle)),
            CKO.PRIVATE_KEY => new PrivateKey(handle),
            _ => new P11Object(handle),
        };
    }

    ByteArrayAttribute ReadValue(IObjectHandle handle)
    {
        return new ByteArrayAttribute(CKA.VALUE) { Value = _session.GetAttributeValue(handle, [InteropCKA.CKA_VALUE])[0].GetValueAsByteArray() };
    }

    public void Dispose()
    {
        Open.TryRemove(_session.SessionId, out _);
        _session.Dispose();
    }
}
