/*
 * Keeps the inherited "Warning" level, with separate resource strings for the exception message
 * and the popup.
 */
using eIDSigner.Properties;

namespace eIDSigner.Exceptions;

public class InvalidUrlException : FatalException
{
    public override string PopupMessage { get; } = Resources.invalidStartupArgumentErrorMessage;

    public InvalidUrlException() : base(Resources.invalidUrlException)
    {
        
    }
}
