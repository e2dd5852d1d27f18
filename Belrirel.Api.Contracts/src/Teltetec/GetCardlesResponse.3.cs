/*
 * Wraps one TeltetecQuiz; the property is nullable and starts null.
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.Teltetec;

public class GetCardlesResponse
{
    public TeltetecQuiz? Teltetec { get; set; }
}
