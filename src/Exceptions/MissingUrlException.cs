/*
 * The popup level is "Information" instead of the base "Warning". It shares the popup text
 * resource with InvalidUrlException but has its own exception message.
 */
using eIDSigner.Properties;

namespace eIDSigner.Exceptions;

public class MissingUrlException : FatalException
{
    public override string PopupLevel { get; } = "Information";
    public override string PopupMessage { get; } = Resources.invalidStartupArgumentErrorMessage;

    public MissingUrlException() : base(Resources.missingUrlException)
    {
    }
}
