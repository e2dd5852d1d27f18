/*
 * Wraps one drill hand history as a response body. The property has no initializer, so a new
 * instance holds null until a caller assigns it, and readers should expect that case.
 */
using Poker.Enums;
using Poker.ExpectedValueCalculator;
using Poker.ExpectedValueCalculator.Decision.EdgeCalculators;
using Poker.ExpectedValueCalculator.Decision.Strats.PostFlop;
using Poker.ExpectedValueCalculator.Definitions;
using Poker.ExpectedValueCalculator.Performance;
using Poker.Parsers;
using Poker.Solvers.UniversalSolver.Helpers;
using Poker.Solvers.UniversalSolver.Overrides;
using Belrirel.Api.Contracts.Drills.Models;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

public class GetDrillHandResponse
{
    public DrillHandHistory DrillHandHistory { get; set; }
}
