/*
 * Backs a dialog that gathers one decision for a hand node: bound fields are edited freely, and
 * Confirm copies them into a single decision object that ProduceResult returns.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;

namespace Belrirel.Ui.Features.Teltetec;

public partial class AddTeltetecDecisionViewModel : RequestViewModelBase<TeltetecHandBuilder.TeltetecDecision>
{
    public string NodeId { get; set; }
    public string HeroHand { get; set; }
    /// <summary>
    /// Created empty in the constructor, so ProduceResult returns an unfilled decision if Confirm
    /// never ran.
    /// </summary>
    private TeltetecHandBuilder.TeltetecDecision _teltetecDecision;

    [ObservableProperty] private string _intro = "";
    /// <summary>
    /// Editing QuickHit or RandomNumber re-runs CanConfirm, enabling or disabling ConfirmCommand.
    /// </summary>
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    [ObservableProperty]
    private string _quickHit = "";
    [ObservableProperty] private string _fullExplanation = "";
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    [ObservableProperty]
    private int? _randomNumber;

    public AddTeltetecDecisionViewModel(string nodeId, string heroHand)
    {
        _teltetecDecision = new TeltetecHandBuilder.TeltetecDecision();
        NodeId = nodeId;
        HeroHand = heroHand;
    }

    public override TeltetecHandBuilder.TeltetecDecision ProduceResult()
    {
        return _teltetecDecision;
    }

    /// <summary>
    /// Intro and FullExplanation may stay empty; whitespace-only QuickHit blocks confirming.
    /// </summary>
    private bool CanConfirm() => RandomNumber.HasValue && !string.IsNullOrWhiteSpace(QuickHit);

    [RelayCommand(CanExecute = nameof(CanConfirm))]
    private async Task Confirm()
    {
        _teltetecDecision.RandomNumber = RandomNumber;
        _teltetecDecision.Intro = Intro;
        _teltetecDecision.QuickHit = QuickHit;
        _teltetecDecision.Explanation = FullExplanation;
        // Fields are copied before TryClose is awaited.
        await TryClose();
    }
}
