/*
 * Holds the file path, password and validity flag that SignerFactory computes for a PKCS#12
 * signer.
 */
namespace eIDSigner.Test
{
    class P12Settings
    {
        public bool IsValid { get; }
        public string File { get; }
        public string Password { get; }

        public P12Settings(bool isValid, string file, string password)
        {
            IsValid = isValid;
            File = file;
            Password = password;
        }
    }
}
