namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <param name="Combos">Combos at this node taken while holding the card.</param>
/// <param name="ActionCombos">Combos folded into each action's weighted frequency.</param>
public sealed record TurnReportMix(double Combos, double[] ActionCombos);
