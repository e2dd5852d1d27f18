using System.Collections.Generic;
using System.Linq;
using Belrirel.Ui.Shared.UserConfiguration;
using Poker.Enums;

namespace Belrirel.AvaloniaControls.Utilities;

/// <summary>
/// Color logic for matrix cells and popups.
/// </summary>
public static class PokerActionStyler
{
    /// <summary>
    /// An all-in option takes the all-in colour whatever its type. Otherwise only Bet and Raise
    /// depend on betIndex, and any other action type falls back to white.
    /// </summary>
    public static string GetActionColor(ActionType actionType, int betIndex, bool isAllin)
    {
        var colors = UserConfig.Settings.Colors;

        return actionType switch
        {
            _ when isAllin => colors.MatrixColorAllin,
            ActionType.Fold => colors.MatrixColorFold,
            ActionType.Check or ActionType.Call => colors.MatrixColorCheckCall,
            ActionType.Bet or ActionType.Raise => GetBetColor(betIndex),
            _ => "#FFFFFF"
        };
    }
    
    
    /// <summary>
    /// Bet and raise options are coloured by their position among bet and raise options only, so
    /// folds and calls between them do not shift the bet palette. Colours are written back into the
    /// options.
    /// </summary>
    public static void AssignColorsToActions(IList<PlayerStrategyOption> options) {
        var bets = options
            .Where(o => o.ActionType is ActionType.Bet or ActionType.Raise)
            .ToList();

        foreach (var option in options) {
            // IndexOf returns the first equal entry, so two bet options that compare equal get the
            // same colour.
            var index = bets.IndexOf(option);   // -1 oder Index bei Bet/Raise
            option.Color = PokerActionStyler.GetActionColor(
                option.ActionType,
                index,
                option.IsAllin);
        }
    }
    
    
    
    
    /// <summary>
    /// Indexes 8 and up, and -1, all share the ninth colour.
    /// </summary>
    private static string GetBetColor(int betIndex) => betIndex switch {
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
