/*
 * An ActionButton with an IsSelected flag that is mirrored onto the :selected pseudo-class for
 * styling.
 */
using Avalonia;

namespace Belrirel.AvaloniaControls;

public class RadioActionButton : ActionButton
{
    public static readonly DirectProperty<RadioActionButton, bool> IsSelectedProperty = 
        AvaloniaProperty.RegisterDirect<RadioActionButton, bool>(
            nameof(IsSelected),
            o => o.IsSelected,
            (o, v) => o.IsSelected = v);
    
    private bool _isSelected;
    
    public bool IsSelected
    {
        get => _isSelected;
        // SetAndRaise stores the value and raises a change only when it differs. That change is
        // what triggers the :selected refresh.
        set => SetAndRaise(IsSelectedProperty, ref _isSelected, value);
    }

    static RadioActionButton()
    {
        IsSelectedProperty.Changed.AddClassHandler<RadioActionButton>((button, _) => button.RefreshPsudoClasses());
    }
    
    private void RefreshPsudoClasses()
    {
        PseudoClasses.Set(":selected", IsSelected);
    }
}
