/*
 * Observable state for one drill wizard step: Label and Title are fixed at creation, while State
 * and Value raise change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Drills.CustomDrills
{
    public partial class DrillWizardStep : ObservableObject
    {
        public required string Label { get; init; }
        public required string Title { get; init; }

        /// <summary>
        /// IsDone has no backing field, so this attribute makes a change to State notify it too.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsDone))]
        private WizardStepState _state;

        [ObservableProperty]
        private string _value = "—";

        public bool IsDone => State == WizardStepState.Done;
    }
}
