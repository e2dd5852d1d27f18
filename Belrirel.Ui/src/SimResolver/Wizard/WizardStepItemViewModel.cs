using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>
/// One entry in the wizard progress rail. It carries a <see cref="WizardStepStatus"/> so the
/// rail can draw each step as done, current, still open or locked without sprouting a view
/// model per step.
/// </summary>
public sealed partial class WizardStepItemViewModel : ObservableObject
{
    /// <summary>Where the entry stands against the sim and the wizard's stop point.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsCurrent))]
    [NotifyPropertyChangedFor(nameof(IsDone))]
    [NotifyPropertyChangedFor(nameof(IsLocked))]
    [NotifyPropertyChangedFor(nameof(IsReached))]
    [NotifyPropertyChangedFor(nameof(IsMarkedAsNumber))]
    private WizardStepStatus _status;

    /// <summary>
    /// Status starts at default(WizardStepStatus) until the owner assigns it. The derived flags
    /// below only update through the notifications declared on the field.
    /// </summary>
    public WizardStepItemViewModel(WizardStep step, string label)
    {
        Step = step;
        Label = label;
    }

    /// <summary>
    /// The enum position also drives Number, so reordering WizardStep renumbers the rail. For
    /// example, a step with value 0 shows 1.
    /// </summary>
    public WizardStep Step { get; }

    /// <summary>The short word shown in the rail entry.</summary>
    public string Label { get; }

    /// <summary>The number set on the tick, always the step's place rather than a count of done steps.</summary>
    public int Number => (int)Step + 1;

    /// <summary>Whether this is the open entry.</summary>
    public bool IsCurrent => Status == WizardStepStatus.Current;

    /// <summary>Whether the entry is settled, and so let go of its tick number for a check.</summary>
    public bool IsDone => Status == WizardStepStatus.Done;

    /// <summary>Whether the entry still waits on an earlier step.</summary>
    public bool IsLocked => Status == WizardStepStatus.Locked;

    /// <summary>Whether the entry has been reached, being either open or settled.</summary>
    public bool IsReached => IsCurrent || IsDone;

    /// <summary>Whether the entry still shows its number, ie until it settles down to a check.</summary>
    public bool IsMarkedAsNumber => !IsDone;
}
