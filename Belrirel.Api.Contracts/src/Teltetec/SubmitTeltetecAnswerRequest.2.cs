/*
 * One answer to one quiz question; validation requires the question number and answer index to be
 * zero or more.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Teltetec;

public class SubmitTeltetecAnswerRequest
{
    [Required]
    public Guid QuizId { get; set; }
    
    [Required]
    [Range(0, int.MaxValue)]
    public int QuestionNumber { get; set; }
    
    [Required]
    [Range(0, int.MaxValue)]
    public int AnswerIndex { get; set; }
}
