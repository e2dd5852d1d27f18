/*
 * Submits one Blitz answer: hand index, chosen action key, elapsed time and a timed-out flag.
 * ActionKey has no default, so it is null unless set.
 */
namespace Belrirel.Api.Contracts.Blitz;

public class SubmitBlitzAnswerRequest
{
    public Int32 HandIndex { get; set; }
    public String ActionKey { get; set; }
    public Int32 ElapsedMs { get; set; }
    public Boolean TimedOut { get; set; }
    public Guid? AnonymousSessionId { get; set; }
}
