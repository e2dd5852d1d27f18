/*
 * Answer correctness outcomes for Teltetec, numbered 0 to 2; the attributes suppress two analyzer
 * naming warnings for these member names.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Api.Contracts.Teltetec.Models;

[SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "It means the same thing as IT offered.")]
[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "It means the same thing as IT offered.")]
public enum TeltetecAnswerCorrectness
{
    Correct,
    Incorrect,
    IncorrectMix,
}
