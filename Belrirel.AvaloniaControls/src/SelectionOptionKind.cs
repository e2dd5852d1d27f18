/*
 * Tells whether an ISelectionOption stands for any value or for one specific value.
 */
namespace Belrirel.AvaloniaControls;

public enum SelectionOptionKind
{
    Any,
    Value
}
