using System;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>Raised when the server refuses a call because the rate limit was exceeded.</summary>
public sealed class RateLimitExceededException : Exception
{
    /// <summary>How long to wait before retrying, when the server said so.</summary>
    public TimeSpan? RetryAfter { get; }

    /// <summary>
    /// A null retryAfter means the server named no delay. It is stored as given.
    /// </summary>
    public RateLimitExceededException(TimeSpan? retryAfter) : base("Rate limit exceeded")
    {
        RetryAfter = retryAfter;
    }
}
