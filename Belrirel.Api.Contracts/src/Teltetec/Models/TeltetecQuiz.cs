using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Teltetec.Models;

/// <summary>
/// Represents a weekly poker knowledge quiz shown in the app's Teltetec tab.
/// </summary>
public class TeltetecQuiz : EntityBase
{
    /// <summary>
    /// The first day this quiz is intended to be shown.
    /// </summary>
    [Required]
    public DateTime StartDate { get; set; }

    /// <summary>
    /// The final day this quiz is intended to be shown.
    /// </summary>
    [Required]
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Headline copy shown at the top of the quiz.
    /// </summary>
    [Required]
    [MaxLength(80)]
    public string Headline { get; set; } = null!;

    /// <summary>
    /// Short description of the quiz shown above the questions.
    /// </summary>
    [Required]
    [MaxLength(280)]
    public string Description { get; set; } = null!;

    /// <summary>
    /// Questions shown to the user, in display order.
    /// </summary>
    [Required]
    public List<TeltetecQuestion> Questions { get; set; } = [];
}
