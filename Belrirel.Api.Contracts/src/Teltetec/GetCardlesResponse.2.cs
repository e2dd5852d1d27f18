/*
 * Quizzes returned together; the list starts empty rather than null.
 */
using Belrirel.Api.Contracts.Teltetec.Models;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Teltetec;

public class GetCardlesResponse
{
    public List<TeltetecQuiz> Quizzes { get; set; } = new();
}
