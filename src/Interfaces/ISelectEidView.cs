using Net.Sf.Pkcs11;

namespace eIDSigner.Interfaces;

/// <summary>
/// The dialog in which the user picks one of several inserted cards.
/// </summary>
public interface ISelectEidView
{
    /// <summary>
    /// The slot of the chosen card, or null when the dialog closed without a choice.
    /// </summary>
    Slot? GetSelected();
}
