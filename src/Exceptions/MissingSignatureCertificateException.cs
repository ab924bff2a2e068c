/*
 * Takes its message from one resource string and adds nothing beyond the base class.
 */
using eIDSigner.Properties;

namespace eIDSigner.Exceptions;

public class MissingSignatureCertificateException : ExposableMessageException
{
    public MissingSignatureCertificateException() : base(Resources.missingSignatureCertificate)
    {
            
    }
}
