/*
 * Holds one solver action option for display. It keeps the chip amount, the size in big blinds and
 * the pot fraction, and builds main and secondary label text once in the constructor from the
 * user's bet-size display setting.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Threading;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using R3;

namespace Belrirel.AvaloniaControls;

public class PlayerStrategyOption
{
    public PlayerStrategyOption(float amount, float bbInChips, float percentOfPot, ActionType actionType, string nodeId, string color, bool isAllin = false)
    {
        Amount = amount;
        BbInChips = bbInChips;
        // Rounded to two decimals, so 7.5 chips with a 2-chip big blind gives 3.75.
        AmountInBb = (float)Math.Round(amount / bbInChips, 2);
        PercentOfPot = percentOfPot;
        ActionType = actionType;
        NodeId = nodeId;
        Color = color;
        IsAllin = isAllin;
        // Labels are computed only here, so later changes to the display setting or to AmountInBb
        // don't update them until a new option is built.
        BetSizeText = GetBetSizeString();
        BetSizeSubText = GetBetSizeSubString();
    }
    private string GetBetSizeString()
    {
        if (IsAllin) return "All-in";
        var street = Poker.Solvers.UniversalSolver.NodeId.GetStreet(NodeId);
        var bc = UserConfig.Settings;
        // Pot-percent mode falls back to big blinds preflop. The P0 format treats PercentOfPot as
        // a fraction, so 0.75 shows as about 75%.
        string betSize = bc.BetSizeDisplayMode switch
        {
            BetSizeDisplayMode.Bbs => $"{AmountInBb:0.##}",
            BetSizeDisplayMode.PercentOfPot => street == Street.Preflop ? $"{AmountInBb:0.##}" : $"{PercentOfPot:P0}",
            BetSizeDisplayMode.Chips => $"{Amount:0.##}",
            _ => $"{Amount:0.##}"
        };
        return $"{betSize}";
    }
    private string GetBetSizeSubString()
    {
        var street = Poker.Solvers.UniversalSolver.NodeId.GetStreet(NodeId);
        // Big blinds go in the sub text only when the main text doesn't show them: for all-ins,
        // whose main text is just "All-in", and for postflop pot percent. Every other case is
        // empty.
        if (IsAllin || (UserConfig.Settings.BetSizeDisplayMode == BetSizeDisplayMode.PercentOfPot && street != Street.Preflop))
        {
            return $"{AmountInBb:0.##} bb";
        }
        return "";
    }
    public float Amount { get; }
    public float BbInChips { get; }
    public float AmountInBb { get; set; }
    public float PercentOfPot { get; }
    public ActionType ActionType { get; }
    public string NodeId { get; }
    public string Color { get; set; }
    public bool IsAllin { get; }
    public string BetSizeText { get; set; }
    public string BetSizeSubText { get; set; }
}
