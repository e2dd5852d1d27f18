using System;
using System.Collections.Generic;
using System.Linq;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls.Utilities;

/// <summary>
/// Utility class for poker calculations and mathematical operations
/// </summary>
public static class PokerCalculator
{
    /// <summary>
    /// Calculates frequency of each action based on range frequencies and combo strategies.
    /// </summary>
    /// <param name="strategy">List of available player actions.</param>
    /// <param name="comboRange">Dictionary mapping combo codes to their range frequencies.</param>
    /// <returns>List of frequencies corresponding to each action.</returns>
    public static List<float> CalculateActionFrequencies(
        IList<PlayerActionOption> strategy,
        IReadOnlyDictionary<string, float> comboRange)
    {
        // An empty result is returned for an empty strategy or an empty or zero-weight range, so
        // callers cannot assume one entry per action.
        var freqs = new List<float>();
        if (strategy.Count == 0) return freqs;

        // Compute total selected range
        float totalSelected = comboRange.Values.Sum();
        if (totalSelected <= 0) return freqs;

        // For each action, sum freq * actionPct over all combos
        foreach (var action in strategy)
        {
            float sum = 0f;
            foreach (var kv in comboRange)
            {
                // Combos that an action does not list count as 0 for that action but still count
                // in the total.
                if (action.ComboFrequencies.TryGetValue(kv.Key, out var f))
                    sum += kv.Value * f;
            }

            // Example: range {A:1, B:1} with action frequencies {A:1, B:0.5} gives (1 + 0.5) / 2 =
            // 0.75.
            freqs.Add(sum / totalSelected);
        }

        return freqs;
    }
    
    /// <summary>
    /// Calculates the geometric bet size, as a fraction of the pot, over the remaining streets.
    /// </summary>
    public static double CalculateGeometricBetSize(float pot, float stackSize, int streetsRemaining, float betAmount = 0f)
    {
        // Only 1 to 3 streets are accepted.
        if (streetsRemaining <= 0 || streetsRemaining > 3)
            throw new ArgumentOutOfRangeException(nameof(streetsRemaining));

        if (pot <= 0f)
            throw new ArgumentOutOfRangeException(nameof(pot));

        if (stackSize < 0f)
            throw new ArgumentOutOfRangeException(nameof(stackSize));
        
        //Match decision - ALLIN
        if (stackSize == 0f)
            return 0;

        if (betAmount < 0f)
            throw new ArgumentOutOfRangeException(nameof(betAmount));

        // A bet that already covers the stack leaves nothing to size, so 0 is returned.
        if (betAmount >= stackSize)
            return 0;

        // The facing bet is added to the pot and removed from the stack before solving.
        pot = pot + betAmount;
        stackSize = stackSize - betAmount;
        
        var stackRatio = stackSize / pot;
        // Solves pot × (1 + 2s)^n = pot + 2 × stack. Example: pot 100, stack 400, 2 streets gives
        // (sqrt(9) - 1) / 2 = 1.0, i.e. pot-sized bets.
        var sizing = (MathF.Pow(1 + 2 * stackRatio, 1 / (float)streetsRemaining) - 1) / 2;

        return Math.Round(sizing, 2);
    }
}
