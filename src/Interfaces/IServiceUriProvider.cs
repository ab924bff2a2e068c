using System;

namespace eIDSigner.Interfaces;

/// <summary>
/// Provides service URI information needed for HTTP client configuration.
/// </summary>
public interface IServiceUriProvider
{
    /// <summary>
    /// Service URI
    /// </summary>
    public Uri GetServiceUri();
}
