/*
 * Two clickable chips built on SelectionChip. One runs a command on a left click, and the other
 * checks itself and unchecks the other chips in its group. A click completes only when the left
 * button is released inside the chip's own bounds. The button variant keeps a :pressed
 * pseudo-class from press to release and clears it if pointer capture is lost. The radio variant
 * mirrors IsChecked into :checked and, on becoming true, walks a visual scope to clear the
 * matching chips.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace Belrirel.AvaloniaTheme
{
    /// <summary>
    /// Neither variant adds a look of its own; both take their template from SelectionChipBase in
    /// DesignTheme. The button variant runs its Command when clicked; the radio variant checks
    /// itself when clicked, like a RadioButton.
    /// </summary>
    public class SelectionChipButton : SelectionChip
    {
        /// <summary>
        /// Reuses Button's Command property through AddOwner instead of registering a new one.
        /// </summary>
        public static readonly StyledProperty<ICommand?> CommandProperty =
            Button.CommandProperty.AddOwner<SelectionChipButton>();

        public static readonly StyledProperty<object?> CommandParameterProperty =
            Button.CommandParameterProperty.AddOwner<SelectionChipButton>();

        public ICommand? Command
        {
            get => GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object? CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);
            // Other buttons leave :pressed unset, so their later release is ignored.
            if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) return;
            PseudoClasses.Set(":pressed", true);
            // Marking the press handled stops it bubbling on to ancestors.
            e.Handled = true;
        }

        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            base.OnPointerReleased(e);
            // Requiring :pressed means only a release that follows a left press on this chip
            // counts, so a drag that starts elsewhere does nothing.
            if (e.InitialPressMouseButton != MouseButton.Left || !PseudoClasses.Contains(":pressed")) return;
            // The pressed state clears and the release is marked handled even when the click is
            // then cancelled.
            PseudoClasses.Set(":pressed", false);
            // The bounds rectangle is in local coordinates, matching GetPosition(this): a 100x32
            // chip accepts a release at (50,10) but not at (120,10).
            e.Handled = true;
            // Like a Button: a release outside the chip cancels the click.
            if (new Rect(Bounds.Size).Contains(e.GetPosition(this)) && Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }

        protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
        {
            base.OnPointerCaptureLost(e);
            // Once capture is lost mid-press, a later release finds no :pressed and runs nothing.
            PseudoClasses.Set(":pressed", false);
        }
    }
    public class SelectionRadioChip : SelectionChip
    {
        /// <summary>
        /// Nullable like ToggleButton's property; only true counts as checked, so null and false
        /// both clear :checked.
        /// </summary>
        public static readonly StyledProperty<bool?> IsCheckedProperty =
            ToggleButton.IsCheckedProperty.AddOwner<SelectionRadioChip>();

        public static readonly StyledProperty<string?> GroupNameProperty =
            RadioButton.GroupNameProperty.AddOwner<SelectionRadioChip>();

        public bool? IsChecked
        {
            get => GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string? GroupName
        {
            get => GetValue(GroupNameProperty);
            set => SetValue(GroupNameProperty, value);
        }

        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            base.OnPointerReleased(e);
            // A click never unchecks; only checking another chip of the group does.
            // SetCurrentValue leaves any binding on IsChecked in place.
            if (e.InitialPressMouseButton == MouseButton.Left && new Rect(Bounds.Size).Contains(e.GetPosition(this)))
                SetCurrentValue(IsCheckedProperty, true);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property != IsCheckedProperty) return;
            PseudoClasses.Set(":checked", IsChecked == true);
            // Checking one chip unchecks the others of its group: by GroupName anywhere in the
            // window, else its siblings.
            if (IsChecked != true) return;
            // With a GroupName the scope is the whole visual root; without one it is the parent,
            // and the test below keeps only its direct children. For example, two unnamed chips in
            // one panel exclude each other, but a chip in a nested panel is left alone.
            var scope = GroupName is null ? this.GetVisualParent() : this.GetVisualRoot() as Visual;
            // A detached chip has a null scope, so nothing is cleared. Each cleared chip re-enters
            // this method with false, which only updates :checked.
            foreach (var other in scope?.GetVisualDescendants().OfType<SelectionRadioChip>() ?? [])
                if (other != this && other.GroupName == GroupName && (GroupName is not null || other.GetVisualParent() == scope))
                    other.SetCurrentValue(IsCheckedProperty, false);
        }
    }
}
