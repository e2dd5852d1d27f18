/*
 * Final score of a quiz attempt: correct and total question counts, both zero or more, and an
 * optional elapsed time in milliseconds that is also checked only when present.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Teltetec;

public class SubmitTeltetecResultRequest
{
    [Required]
    public Guid QuizId { get; set; }
    
    [Required]
    [Range(0, int.MaxValue)]
    public int CorrectCount { get; set; }
    
    [Required]
    [Range(0, int.MaxValue)]
    public int QuestionCount { get; set; }
    
    [Range(0, int.MaxValue)]
    public int? TimeMs { get; set; }
}
