namespace Belrirel.Core.Scoring;

/// <summary>
/// Which difficult call or fold made a decision brilliant: the pot in big blinds, and where named,
/// the bet faced as a share of the pot.
/// </summary>
public enum BrilliancyRule
{
    Brilliant_Call_9Bb,
    Brilliant_Call_13Bb,
    Brilliant_Call_22bb_Vs_Bet_80Percent_Or_More,
    Brilliant_Call_33bb_Vs_Bet_65_79Percent,
    Brilliant_Call_44bb_Vs_Bet_39_64Percent,
    Brilliant_Call_66bb_All_Bet_Sizes,
    Brilliant_Fold_9Bb,
    Brilliant_Fold_13Bb,
    Brilliant_Fold_22bb_Vs_Bet_80Percent_Or_More,
    Brilliant_Fold_33bb_Vs_Bet_65_79Percent,
    Brilliant_Fold_44bb_Vs_Bet_39_64Percent,
    Brilliant_Fold_66bb_All_Bet_Sizes
}
