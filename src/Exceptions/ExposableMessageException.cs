/*
 * Abstract base that only passes the message from its subclasses to ApplicationException.
 */
using System;

namespace eIDSigner.Exceptions;

public abstract class ExposableMessageException : ApplicationException
{
    protected ExposableMessageException(string message) : base(message)
    {
        
    }
}
