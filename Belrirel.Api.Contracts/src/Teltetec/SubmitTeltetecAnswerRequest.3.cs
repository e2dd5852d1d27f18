/*
 * Submits the index of the chosen answer for a TeltetecQuiz as an int.
 */
using System;

namespace Belrirel.Api.Contracts.Teltetec;

public class SubmitTeltetecAnswerRequest
{
    public Guid TeltetecQuizId { get; set; }
    public int SelectedAnswerIndex { get; set; }
}
