/*
 * Drives a confirmation dialog that either exports the current hand-authoring session as JSON or
 * cancels it, and defines the shapes used for the exported JSON. Mode selects the title and button
 * texts through ConfigureMode, which runs at construction and on each Mode change. The dialog
 * result is true only when the Confirm command ran. SetDecisions rebuilds the numbered summary
 * list and keeps the count and the empty-state flags in step with it. The ToExport classes are
 * plain init-only data holders, and HeroPosition is written through a custom converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Threading;
using Poker.Enums;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public partial class ExportTeltetecHandViewModel : Belrirel.AvaloniaControls.Dialogs.RequestViewModelBase<bool>
{
    /// <summary>
    /// Stays false unless Confirm runs, so closing the dialog any other way produces false.
    /// </summary>
    private bool _didConfirm;

    public override bool ProduceResult() => _didConfirm;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsExportMode))]
    private ExportTeltetecHandMode _mode;

    public bool IsExportMode => Mode == ExportTeltetecHandMode.Export;

    [ObservableProperty] private string _introText = "";
    [ObservableProperty] private string _confirmText = "";
    [ObservableProperty] private string _cancelText = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayName))]
    private string _name = "";

    [ObservableProperty] private string _gameType = "";
    [ObservableProperty] private string _simPackName = "";
    [ObservableProperty] private AbsolutePosition _heroPosition;
    [ObservableProperty] private string _heroHand = "";
    [ObservableProperty] private int _decisionCount;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasDecisions))]
    private bool _hasNoDecisions = true;

    public string DisplayName => string.IsNullOrWhiteSpace(Name) ? "—" : Name;
    public bool HasDecisions => !HasNoDecisions;

    public ObservableCollection<TeltetecDecisionSummary> Decisions { get; } = new();

    /// <summary>
    /// Mode starts at its default, Export, and the generated change hook does not fire for an
    /// unchanged value, so the texts are applied explicitly here.
    /// </summary>
    public ExportTeltetecHandViewModel() => ConfigureMode(Mode);

    /// <summary>
    /// Replaces the list contents. Numbering uses the count before each add, so three decisions are
    /// numbered 1, 2 and 3, giving DecisionCount 3 and HasNoDecisions false.
    /// </summary>
    public void SetDecisions(IEnumerable<TeltetecDecision> decisions)
    {
        Decisions.Clear();
        foreach (var decision in decisions)
            Decisions.Add(TeltetecDecisionSummary.Create(decision, Decisions.Count + 1));

        DecisionCount = Decisions.Count;
        // Setting HasNoDecisions also raises the change notification for HasDecisions through its
        // attribute.
        HasNoDecisions = Decisions.Count == 0;
    }

    partial void OnModeChanged(ExportTeltetecHandMode value) => ConfigureMode(value);

    /// <summary>
    /// An undefined enum value, such as an arbitrary integer cast to the mode type, throws instead
    /// of leaving stale texts.
    /// </summary>
    private void ConfigureMode(ExportTeltetecHandMode mode)
    {
        switch (mode)
        {
            case ExportTeltetecHandMode.Export:
                Title = "Export Teltetec Hand";
                IntroText = "This will generate JSON for the current Teltetec hand authoring session";
                ConfirmText = "Generate JSON";
                CancelText = "Cancel";
                break;
            case ExportTeltetecHandMode.Cancel:
                Title = "Cancel Teltetec Hand";
                IntroText = "Are you sure you want to cancel this Teltetec hand?";
                ConfirmText = "Yes, cancel";
                CancelText = "Keep editing";
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
        }
    }

    /// <summary>
    /// The generated ConfirmCommand sets the flag before closing, so ProduceResult already sees
    /// true when the dialog closes.
    /// </summary>
    [RelayCommand]
    private async Task Confirm()
    {
        _didConfirm = true;
        await TryClose();
    }
}

/// <summary>
/// Root object of the exported hand. It holds the hero's decisions, the stack sizes, and the blind
/// and ante amounts in chips.
/// </summary>
internal sealed class ToExportTeltetecHand
{
    public string Name { get; init; } = "";
    public List<float> StartingStacks { get; init; } = new();
    public string EndNodeId { get; init; } = "";
    public string ExternalEndNodeId { get; init; } = "";
    public string StraddleType { get; init; } = "";

    /// <summary>
    /// The custom converter decides how the position appears in the JSON instead of the default
    /// enum handling.
    /// </summary>
    [JsonConverter(typeof(AbsolutePositionJsonConverter))]
    public AbsolutePosition HeroPosition { get; init; }

    public string HeroHand { get; init; } = "";
    public List<ToExportTeltetecDecision> HeroDecisions { get; init; } = new();
    public Guid SimId { get; init; }
    public float SbInChips { get; init; }
    public float BbInChips { get; init; }
    public float AnteInChips { get; init; }
}

internal sealed class ToExportTeltetecDecision
{
    public string NodeId { get; init; } = "";
    public string CorrectNodeId { get; init; } = "";
    public string Intro { get; init; } = "";
    public string QuickHit { get; init; } = "";
    public string Explanation { get; init; } = "";
    public List<ToExportTeltetecActionOption> ActionOptions { get; init; } = new();
    public int RandomNumber { get; init; }
}

internal sealed class ToExportTeltetecActionOption
{
    public string NodeId { get; init; } = "";
    public ActionType ActionType { get; init; }
    public float AmountInBb { get; init; }
    public float PercentOfPot { get; init; }
    public float RaiseMultiplierSize { get; init; }
    public bool IsAllIn { get; init; }
    public float Frequency { get; init; }
}

/// <summary>
/// Export is the first member and therefore the default Mode value.
/// </summary>
public enum ExportTeltetecHandMode
{
    Export,
    Cancel
}
