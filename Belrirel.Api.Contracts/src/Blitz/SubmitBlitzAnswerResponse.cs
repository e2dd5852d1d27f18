/*
 * Returns the verdict and updated run state after an answer; NextHand has no default and may be
 * null.
 */
using Belrirel.Api.Contracts.Blitz.Models;

namespace Belrirel.Api.Contracts.Blitz;

public class SubmitBlitzAnswerResponse
{
    public BlitzVerdict Verdict { get; set; } = new();
    public BlitzRunState Run { get; set; } = new();
    public BlitzHand NextHand { get; set; }
}
