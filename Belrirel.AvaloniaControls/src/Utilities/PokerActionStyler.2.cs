using Poker.Enums;
using Belrirel.Ui.Shared.UserConfiguration;

namespace Belrirel.AvaloniaControls.Utilities;

/// <summary>
/// Static utility class for styling poker actions and strategy options consistently
/// across different poker controls
/// </summary>
public static class PokerActionStyler
{
    /// <summary>
    /// Gets the appropriate color for a poker action type using UserConfig settings
    /// </summary>
    /// <param name="actionType">The type of poker action (Fold, Call, Bet, etc.)</param>
    /// <param name="betIndex">The index of this bet if it's a betting action (for graduated colors)</param>
    /// <param name="isAllin">True if this is an all-in action (overrides normal color)</param>
    /// <returns>Hex color string from UserConfig settings</returns>
    public static string GetActionColor(ActionType actionType, int betIndex, bool isAllin)
    {
        // All-in overrides normal action colors
        if (isAllin)
        {
            // All-in wins over the action type, so an all-in bet ignores its bet index.
            return UserConfig.Settings.Colors.MatrixColorAllin;
        }

        return actionType switch
        {
            ActionType.Fold => UserConfig.Settings.Colors.MatrixColorFold,
            ActionType.Check => UserConfig.Settings.Colors.MatrixColorCheckCall,
            ActionType.Call => UserConfig.Settings.Colors.MatrixColorCheckCall,
            ActionType.Bet => GetBetColor(betIndex),
            ActionType.Raise => GetBetColor(betIndex),
            _ => "#FFFFFF",
        };
    }
    
    /// <summary>
    /// Assigns colors to strategy options based on their action type, bet index and all-in flag.
    /// Calculates betIndex based on position within Bet/Raise actions only.
    /// </summary>
    /// <param name="options">Collection of strategy options to process</param>
    public static void AssignColorsToActions(IList<PlayerStrategyOption> options)
    {
        // Bet indexes only count Bet/Raise actions, starting at 0
        var betRaiseOptions = options.Where(o => o.ActionType is ActionType.Bet or ActionType.Raise).ToList();

        foreach (var option in options)
        {
            // Calculate bet index based on position in filtered list
            var betIndexInFilteredList = betRaiseOptions.IndexOf(option);
            option.Color = GetActionColor(option.ActionType, betIndexInFilteredList, option.IsAllin);
        }
    }

    /// <summary>
    /// Gets graduated colors for different bet/raise sizes
    /// </summary>
    /// <param name="betIndex">The index of this bet within all Bet/Raise actions (0 = smallest sizing)</param>
    /// <returns>Hex color string from appropriate bet size setting</returns>
    private static string GetBetColor(int betIndex)
    {
        // Indexes 8 and above share the last colour. Negative indexes also land here.
        return betIndex switch
        {
            0 => UserConfig.Settings.Colors.MatrixColorBets1,
            1 => UserConfig.Settings.Colors.MatrixColorBets2,
            2 => UserConfig.Settings.Colors.MatrixColorBets3,
            3 => UserConfig.Settings.Colors.MatrixColorBets4,
            4 => UserConfig.Settings.Colors.MatrixColorBets5,
            5 => UserConfig.Settings.Colors.MatrixColorBets6,
            6 => UserConfig.Settings.Colors.MatrixColorBets7,
            7 => UserConfig.Settings.Colors.MatrixColorBets8,
            _ => UserConfig.Settings.Colors.MatrixColorBets9
        };
    }
}
