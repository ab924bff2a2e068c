// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 work is
// handed on to the NuGet package Pkcs11Interop.
using System.Runtime.InteropServices;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Sf.Pkcs11.Wrapper;

namespace Net.Sf.Pkcs11;

/// <summary>
/// A loaded PKCS#11 module file.
/// </summary>
public class Module : IDisposable
{
    internal static readonly Pkcs11InteropFactories Factories = new();

    readonly IPkcs11Library _library;

    static Module()
    {
        // Pkcs11Interop imports "libdl", which newer Linux systems only have as libdl.so.2.
        NativeLibrary.SetDllImportResolver(typeof(IPkcs11Library).Assembly, (name, assembly, searchPath) =>
            name == "libdl" && NativeLibrary.TryLoad("libdl.so.2", out IntPtr handle) ? handle : IntPtr.Zero);
    }

    Module(IPkcs11Library library)
    {
        _library = library;
    }

    public Pkcs11Module P11Module { get; } = new();

    public static Module GetInstance(string path)
    {
        return new Module(TokenException.Wrap(() => Factories.Pkcs11LibraryFactory.LoadPkcs11Library(Factories, path, AppType.MultiThreaded)));
    }

    /// <summary>
    /// Leaves out the slots whose reader description contains one of the excluded names, and,
    /// with tokenPresent, the slots whose token is not initialized.
    /// </summary>
    public Slot[] GetSlotList(bool tokenPresent, string[] excludedReaderNames)
    {
        return TokenException.Wrap(() => _library.GetSlotList(tokenPresent ? SlotsType.WithTokenPresent : SlotsType.WithOrWithoutTokenPresent)
            .Where(slot => !excludedReaderNames.Any(slot.GetSlotInfo().SlotDescription.Contains))
            .Where(slot => !tokenPresent || slot.GetTokenInfo().TokenFlags.TokenInitialized)
            .Select(slot => new Slot(slot))
            .ToArray());
    }

    public void WaitForSlotEvent(bool dontBlock)
    {
        TokenException.Wrap(() => _library.WaitForSlotEvent(dontBlock ? WaitType.NonBlocking : WaitType.Blocking, out _, out _));
    }

    public void Dispose()
    {
        _library.Dispose();
    }
}
