/*
 * Abstract base for errors carrying a popup severity, "Warning" unless overridden, and a required
 * popup message.
 */
using System;

namespace eIDSigner.Exceptions;

public abstract class FatalException : ApplicationException
{
    /// <summary>
    /// Subclasses may override this, as MissingUrlException does with "Information".
    /// </summary>
    public virtual string PopupLevel { get; } = "Warning";
    public abstract string PopupMessage { get; }

    protected FatalException(string message) : base(message)
    {
        
    }
}
