/*
 * An option in a selection list, which is either an Any entry or a concrete Value.
 */
namespace Belrirel.AvaloniaControls;

public interface ISelectionOption
{
    SelectionOptionKind Kind { get; }

    object Value { get; }

    string DisplayText { get; }

    bool HasValue { get; }

    bool IsSelectable { get; }
}
