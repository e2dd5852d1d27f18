using System;
using System.Collections.Generic;
using System.Linq;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls.Utilities;

public static class PokerCalculator
{
    /// <summary>
    /// Returns one range-weighted frequency per option, in strategy order. It returns an empty list
    /// for no options or a non-positive total weight. Combos missing from an option count as zero
    /// but still add to the divisor. Example: weights A=2, B=1 and option frequencies A=0.5, B=1
    /// give (1+1)/3 ≈ 0.67.
    /// </summary>
    public static List<float> CalculateActionFrequencies(
        IList<PlayerActionOption> strategy,
        IReadOnlyDictionary<string, float> comboRange)
    {
        var result = new List<float>();
        if (strategy.Count == 0)
        {
            return result;
        }

        var rangeWeight = comboRange.Values.Sum();
        if (rangeWeight <= 0f)
        {
            return result;
        }

        foreach (var option in strategy)
        {
            var frequency = 0f;
            foreach (var weightedCombo in comboRange)
            {
                if (option.ComboFrequencies.TryGetValue(weightedCombo.Key, out var comboFrequency))
                {
                    frequency += weightedCombo.Value * comboFrequency;
                }
            }

            result.Add(frequency / rangeWeight);
        }

        return result;
    }

    /// <summary>
    /// Simple geometric betsizing
    /// </summary>
    /// <param name="pot">Pot in chips</param>
    /// <param name="stackSize">Our stack in chips</param>
    /// <param name="streetsRemaining">How many streets remaining to we start?</param>
    /// <param name="betAmount">How much chips were already in the pot before this street started?</param>
    public static double CalculateGeometricBetSize(this float pot, float stackSize, int streetsRemaining, float betAmount = 0)
    {
        // Check parameters
        if (streetsRemaining is <= 0 or > 3) throw new ArgumentOutOfRangeException(nameof(streetsRemaining));
        if (pot <= 0) throw new ArgumentOutOfRangeException(nameof(pot));
        if (stackSize < 0) throw new ArgumentOutOfRangeException(nameof(stackSize));
        if (stackSize == 0) return 0;
        if (betAmount < 0) throw new ArgumentOutOfRangeException(nameof(betAmount));
        // When the amount already committed covers the stack, nothing is left to bet.
        if (betAmount >= stackSize)
        {
            return 0;
        }

        // Outsource money invested already to allow using this function if an opponent increased our betsize
        pot += betAmount;
        stackSize -= betAmount;

        // Calc and return result
        var betSize = stackSize / pot;
        // Solves (1+2f)^n = 1 + 2·stack/pot, so betting fraction f of the pot on each of n called
        // streets puts the stack in exactly. Example: pot 100, stack 400, 2 streets gives
        // sqrt(9)=3 and (3−1)/2 = 1.00, a pot-sized bet.
        return Math.Round((MathF.Pow(1 + 2 * betSize, 1f / streetsRemaining) - 1) / 2, 2);
    }
}
