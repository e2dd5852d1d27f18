/*
 * Returned when a Blitz session starts: session id, chosen format, config, initial run state and
 * first hand, plus an optional anonymous session id. Nested objects default to new instances.
 */
using Belrirel.Api.Contracts.Blitz.Models;

namespace Belrirel.Api.Contracts.Blitz;

public class StartBlitzSessionResponse
{
    public Guid SessionId { get; set; }

    public BlitzFormat Format { get; set; } = new();
    public BlitzConfig Config { get; set; } = new();
    public BlitzRunState Run { get; set; } = new();
    public BlitzHand FirstHand { get; set; } = new();
    public Guid? AnonymousSessionId { get; set; }
}
