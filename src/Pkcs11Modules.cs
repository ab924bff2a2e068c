namespace eIDSigner;

public static class Pkcs11Modules
{
    // 32-bit module names
    private const String PlatformX86 = "vdbpkcs11.dll";

    // 64-bit module names
    private const String PlatformX64 = "vdbpkcs11_64.dll";

    /// <summary>
    /// The module must match the bitness of the process, because a 64-bit process cannot load a
    /// 32-bit DLL.
    /// </summary>
    public static String PlatformBased => Environment.Is64BitProcess ? PlatformX64 : PlatformX86;
}
