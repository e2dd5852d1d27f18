/*
 * Starts a Blitz session for a named format; AnonymousSessionId is optional and may be null.
 */
namespace Belrirel.Api.Contracts.Blitz;

public class StartBlitzSessionRequest
{
    public String FormatName { get; set; } = "";
    public Guid? AnonymousSessionId { get; set; }
}
