/*
 * Takes its message from a single resource string and adds no state or behaviour.
 */
using eIDSigner.Properties;

namespace eIDSigner.Exceptions;

public class NoTokenException : ExposableMessageException
{
    public NoTokenException() : base(Resources.noTokenSelected)
    {
    }
}
