// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 work is
// handed on to the NuGet package Pkcs11Interop.
using Net.Pkcs11Interop.HighLevelAPI;

namespace Net.Sf.Pkcs11;

/// <summary>
/// A reader slot. A slot made with the parameterless constructor stands for a token that is no
/// PKCS#11 card, and has no Token or SlotInfo.
/// </summary>
public class Slot
{
    readonly ISlot? _slot;

    public Slot()
    {
    }

    internal Slot(ISlot slot)
    {
        _slot = slot;
    }

    public Token Token => new(_slot!);

    public SlotInfo SlotInfo => new(TokenException.Wrap(() => _slot!.GetSlotInfo().SlotDescription));
}

public class SlotInfo(string slotDescription)
{
    public string SlotDescription { get; } = slotDescription;
}

public class Token
{
    readonly ISlot _slot;

    internal Token(ISlot slot)
    {
        _slot = slot;
    }

    public Session OpenSession(bool readOnly)
    {
        return new Session(TokenException.Wrap(() => _slot.OpenSession(readOnly ? Pkcs11Interop.Common.SessionType.ReadOnly : Pkcs11Interop.Common.SessionType.ReadWrite)));
    }
}
