using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Poker.Enums;
using System;

namespace Belrirel.Ui.Features.Drills;

public readonly record struct DelayInterval(int Low, int High, int Minimum = 0)
{
    /// <summary>
    /// Fixed duration: Low equals High, with Minimum 0.
    /// </summary>
    public DelayInterval(int duration) : this(duration, duration)
    {
    }

    /// <summary>
    /// Random.Next excludes its upper bound, so +1 makes High reachable; needs Low &lt;= High or
    /// Next throws.
    /// </summary>
    public int RandomValue => Random.Shared.Next(Low, High + 1);
}

/// <summary>
/// The calculated delays for hero and villain actions in each betting situation
/// based on pace setting. The given latency is deducted from the range before
/// the pace factor is applied, never going below the minimum.
/// </summary>
public static class DrillDelays
{
    private static readonly DelayInterval _heroMultiwayPassiveAction = new(500, 800, 300);
    private static readonly DelayInterval _heroTwoWayPassiveAction = new(800, 1600, 300);
    private static readonly DelayInterval _heroMultiwayAggressiveAction = new(1200, 2000, 300);
    private static readonly DelayInterval _heroTwoWayAggressiveAction = new(1200, 2000, 300);
    private static readonly DelayInterval _heroMultiwayAction = new(1000, 1000, 300);
    private static readonly DelayInterval _heroTwoWayAction = new(1000, 1000, 300);

    private static readonly DelayInterval _villainMultiwayPassiveAction = new(500, 800, 300);
    private static readonly DelayInterval _villainTwoWayPassiveAction = new(800, 1600, 300);
    private static readonly DelayInterval _villainMultiwayAggressiveAction = new(1200, 2000, 300);
    private static readonly DelayInterval _villainTwoWayAggressiveAction = new(1200, 2000, 300);
    private static readonly DelayInterval _villainMultiwayAction = new(1000, 1000, 300);
    private static readonly DelayInterval _villainTwoWayAction = new(1000, 1000, 300);

    private static readonly DelayInterval _drillEnding = new(1000, 1000, 300);
    private static readonly DelayInterval _gameEnding = new(1000, 1000, 300);

    public static DelayInterval GetHeroLeadInDelay(DrillPace pace, ActionType? previousActionType, bool isMultiway, int latency)
    {
        // Guarded arms must stay ahead of their unguarded twins or they never match. A null or any
        // other previous action falls to the last two arms.
        DelayInterval delay = previousActionType switch
        {
            ActionType.Check or ActionType.Call when isMultiway => _heroMultiwayPassiveAction,
            ActionType.Check or ActionType.Call => _heroTwoWayPassiveAction,
            ActionType.Bet or ActionType.Raise when isMultiway => _heroMultiwayAggressiveAction,
            ActionType.Bet or ActionType.Raise => _heroTwoWayAggressiveAction,
            _ when isMultiway => _heroMultiwayAction,
            _ => _heroTwoWayAction
        };

        return ApplyPace(pace, delay, latency);
    }

    public static DelayInterval GetVillainLeadInDelay(DrillPace pace, ActionType? previousActionType, bool isMultiway, int latency)
    {
        DelayInterval delay = previousActionType switch
        {
            ActionType.Check or ActionType.Call when isMultiway => _villainMultiwayPassiveAction,
            ActionType.Check or ActionType.Call => _villainTwoWayPassiveAction,
            ActionType.Bet or ActionType.Raise when isMultiway => _villainMultiwayAggressiveAction,
            ActionType.Bet or ActionType.Raise => _villainTwoWayAggressiveAction,
            _ when isMultiway => _villainMultiwayAction,
            _ => _villainTwoWayAction
        };

        return ApplyPace(pace, delay, latency);
    }

    /// <summary>Ending delay for a finished drill (10% of normal when the hero has not acted).</summary>
    public static DelayInterval GetDrillEndingDelay(DrillPace pace, bool hasHeroActed) =>
        ApplyPace(pace, _drillEnding, 0, hasHeroActed ? 1.0 : 0.1);

    /// <summary>Ending delay for a game-over trigger (10% of normal when the hero has not acted).</summary>
    public static DelayInterval GetGameEndingDelay(DrillPace pace, bool hasHeroActed) =>
        ApplyPace(pace, _gameEnding, 0, hasHeroActed ? 1.0 : 0.1);

    /// <summary>
    /// Duration to display the revealed villain hole cards on showdown, per pace setting:
    /// Standard 1000ms, Fast 500ms, Pace 250ms, or 0 when hole-card reveal is disabled.
    /// </summary>
    public static DelayInterval GetRevealVillainCardsDelay(DrillPace pace, bool isRevealEnabled = true)
    {
        // Disabled reveal returns 0 at every pace, with no minimum applied.
        if (!isRevealEnabled)
        {
            return new DelayInterval(0);
        }

        // Unlisted paces use the Relaxed timing, matching GetPaceFactor.
        return pace switch
        {
            DrillPace.Relaxed => new DelayInterval(1000),
            DrillPace.Brisk => new DelayInterval(500),
            DrillPace.Rapid => new DelayInterval(250),
            _ => new DelayInterval(1000)
        };
    }

    private static DelayInterval ApplyPace(DrillPace pace, DelayInterval delay, int latency, double externalFactor = 1.0)
    {
        // The ending delays pass 0.1 here, but the Minimum clamp still applies. Standard: 1000 *
        // 0.1 = 100, raised to 300.
        double factor = GetPaceFactor(pace) * externalFactor;
        // Latency is subtracted before scaling and the floor is applied after. Two-way passive
        // 800–1600, latency 200, Fast: 600 * 0.7 = 420 and 1400 * 0.7 = 980. Latency above High
        // gives 300–300. The cast truncates. Scaling by a positive factor and clamping keep low <=
        // high.
        int low = (int)Math.Max((delay.Low - latency) * factor, delay.Minimum);
        int high = (int)Math.Max((delay.High - latency) * factor, delay.Minimum);
        return new DelayInterval(low, high, delay.Minimum);
    }

    private static double GetPaceFactor(DrillPace pace) => pace switch
    {
        DrillPace.Relaxed => 1.0,
        DrillPace.Brisk => 0.7,
        DrillPace.Rapid => 0.4,
        _ => 1.0
    };
}
