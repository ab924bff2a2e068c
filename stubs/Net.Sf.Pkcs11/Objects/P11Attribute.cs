// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 work is
// handed on to the NuGet package Pkcs11Interop.
using System.Text;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Sf.Pkcs11.Wrapper;

namespace Net.Sf.Pkcs11.Objects;

/// <summary>
/// An attribute of a search template.
/// </summary>
public abstract class P11Attribute(CKA type)
{
    public CKA Type { get; } = type;

    internal abstract IObjectAttribute ToObjectAttribute();
}

public class ByteArrayAttribute(CKA type) : P11Attribute(type)
{
    public byte[]? Value { get; set; }

    internal override IObjectAttribute ToObjectAttribute()
    {
        var value = Value ?? [];
        // An object class given as bytes holds an integer, which goes to the module in its own
        // CK_ULONG size.
        if (Type == CKA.CLASS)
            return Module.Factories.ObjectAttributeFactory.Create((ulong)Type, BitConverter.ToUInt64([.. value, .. new byte[8]], 0));

        return Module.Factories.ObjectAttributeFactory.Create((ulong)Type, value);
    }
}

public class CharArrayAttribute(CKA type) : P11Attribute(type)
{
    public char[]? Value { get; set; }

    internal override IObjectAttribute ToObjectAttribute()
    {
        return Module.Factories.ObjectAttributeFactory.Create((ulong)Type, Encoding.UTF8.GetBytes(Value ?? []));
    }
}

public class ObjectClassAttribute(CKO value) : P11Attribute(CKA.CLASS)
{
    public CKO Value { get; } = value;

    internal override IObjectAttribute ToObjectAttribute()
    {
        return Module.Factories.ObjectAttributeFactory.Create((ulong)Type, (ulong)Value);
    }
}
