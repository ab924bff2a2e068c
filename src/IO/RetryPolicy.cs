namespace eIDSigner.IO;

/// <summary>
/// A mutable struct whose primary-constructor arguments become settable properties;
/// default(RetryPolicy) leaves both at zero.
/// </summary>
public struct RetryPolicy(int maxRetries, int retryTimeout)
{
    public int MaxRetries { get; set; } = maxRetries;
    public int RetryTimeout { get; set; } = retryTimeout;
}
