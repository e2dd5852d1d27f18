using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>
/// Response containing the current daily teltetec quiz.
/// </summary>
/// <param name="Quiz">The active teltetec quiz for the current day.</param>
public sealed class GetCardlesResponse
{
    /// <summary>
    /// Marked required; the null! default only silences nullable warnings until Quiz is set.
    /// </summary>
    [Required]
    public TeltetecQuiz Quiz { get; init; } = null!;
}
