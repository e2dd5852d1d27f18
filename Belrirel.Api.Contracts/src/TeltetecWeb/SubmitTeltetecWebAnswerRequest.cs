/*
 * Submits the node id the player chose, with an optional anonymous session id, locale and local
 * time.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class SubmitTeltetecWebAnswerRequest
{
    public Guid? AnonymousSessionId { get; set; }

    public string ChosenNodeId { get; set; } = "";

    public string? Locale { get; set; }

    public DateTimeOffset? LocalTime { get; set; }
}
