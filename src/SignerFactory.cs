/*
 * Chooses the signer: P12Signer when EIDSIGNER_P12_FILE names an existing file, using
 * EIDSIGNER_P12_PWD as the password, and otherwise BeidMwSigner. An unset variable reads as an
 * empty string.
 */
using eIDSigner.Interfaces;
using eIDSigner.Test;
using eIDSigner.Utils;

namespace eIDSigner
{
    static class SignerFactory
    {
        public static ISigner CreateSigner()
        {
            var p12 = GetP12();
            if (p12.IsValid)
            {
                return new P12Signer(p12);
            }

            return new BeidMwSigner();
        }

        static P12Settings GetP12()
        {
            var file = Environment.GetEnvironmentVariable("EIDSIGNER_P12_FILE") ?? "";
            var pwd = Environment.GetEnvironmentVariable("EIDSIGNER_P12_PWD") ?? "";
            return new P12Settings(!string.IsNullOrEmpty(file) && File.Exists(file), file, pwd);
        }
    }
}
