using Avalonia;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Creates an action button that can be used as a radio button, where one or more buttons can be selected at a time.
/// </summary>
public class RadioActionButton : ActionButton {
    /// <summary>
    /// Defines the <see cref="IsSelected"/> property.
    /// </summary>
    public static readonly DirectProperty<RadioActionButton, bool> IsSelectedProperty;

    /// <summary>
    /// This is the backing store for the direct property. The value lives here, not in the property
    /// system.
    /// </summary>
    private bool _isSelected;

    /// <summary>
    /// Gets or sets if the radio action button has been selected.
    /// </summary>
    /// <value>
    /// True if the button is selected, otherwise false.
    /// </value>
    public bool IsSelected {
        get => _isSelected;
        // SetAndRaise raises a change only when the value actually differs, so the pseudo-class
        // refresh runs only on real changes.
        set => SetAndRaise(IsSelectedProperty, ref _isSelected, value);
    }

    /// <summary>
    /// The property must be registered before the handler line below, because that line reads the
    /// static field this assignment fills.
    /// </summary>
    static RadioActionButton() {
        IsSelectedProperty =
            AvaloniaProperty.RegisterDirect<RadioActionButton, bool>(
                nameof(IsSelected),
                static o => o.IsSelected,
                static (o, v) => o.IsSelected = v);

        // :selected follows IsSelected on every change, whether it is set from code, a binding or
        // the registered setter.
        IsSelectedProperty
            .Changed
            .AddClassHandler<RadioActionButton>(
                (button, _) => button.RefreshPsudoClasses());
    }

    /// <summary>
    /// Refreshes the pseudo-classes based on the selection state of the radio action button.
    /// </summary>
    private void RefreshPsudoClasses()
        => PseudoClasses.Set(":selected", IsSelected);
}
