/*
 * Submits a chosen answer index as a byte, so 0 to 255, plus a correctness flag.
 */
using System;

namespace Belrirel.Api.Contracts.Teltetec;

public class SubmitTeltetecResultRequest
{
    public Guid TeltetecQuizId { get; set; }
    public byte SelectedAnswerIndex { get; set; }
    public bool IsCorrect { get; set; }
}
