/*
 * Exposes a grid of turn heatmap cells to assistive technology as a group peer with one
 * button-typed child peer per cell. The group peer caches child peers by card, so a card keeps the
 * same peer object when the cell data is replaced. OnCellsChanged and OnFocusedCardChanged are the
 * entry points for change notifications. Each child peer passes invoke, focus and bring-into-view
 * requests to the owning control, and reads its name, enabled state and bounds from its current
 * cell.
 */
using System.Linq;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// The grid exposes the focused cell and reports its summary as the peer name so
/// an announcement reflects the current focus. Each cell is a child leaf peer
/// keyed by card so focus, descriptions, and invocation stay stable across moves.
/// </summary>
internal sealed class TurnCellsAutomationPeer : ControlAutomationPeer
{
    /// <summary>
    /// Entries whose card is no longer in Owner.Cells are pruned in GetChildrenCore.
    /// </summary>
    private readonly Dictionary<string, TurnCellAutomationPeer> _cells = new();
    /// <summary>
    /// Last name raised, compared in RaiseNameChanged so an event fires only when the name really
    /// changes.
    /// </summary>
    private string? _name;

    public TurnCellsAutomationPeer(TurnCellsControl owner)
        : base(owner)
    {
    }

    public new TurnCellsControl Owner => (TurnCellsControl)base.Owner;

    public void OnCellsChanged()
    {
        foreach (var cell in Owner.Cells ?? Array.Empty<TurnHeatmapCell>())
        {
            // Only cached peers are updated here; cards without a peer get one when the children
            // are rebuilt after InvalidateChildren.
            if (_cells.TryGetValue(cell.Card, out var peer))
            {
                peer.Update(cell);
            }
        }

        InvalidateChildren();
        RaiseNameChanged();
    }

    public void OnFocusedCardChanged() => RaiseNameChanged();

    protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Group;

    protected override string? GetNameCore()
    {
        // The name tracks the focused cell only while the control itself has focus; otherwise it
        // falls back to the base name.
        var focused = Owner.IsFocused
            ? Owner.Cells?.FirstOrDefault(cell => cell.Card == Owner.FocusedCard)
            : null;

        return focused?.Description ?? base.GetNameCore();
    }

    private void RaiseNameChanged()
    {
        var name = GetNameCore();
        if (name == _name)
        {
            return;
        }

        RaisePropertyChangedEvent(AutomationElementIdentifiers.NameProperty, _name, name);
        _name = name;
    }

    protected override IReadOnlyList<AutomationPeer> GetChildrenCore()
    {
        var cells = Owner.Cells ?? Array.Empty<TurnHeatmapCell>();
        var current = cells.Select(cell => cell.Card).ToHashSet();
        // The keys are copied with ToList first because the dictionary cannot be modified while it
        // is being enumerated.
        foreach (var card in _cells.Keys.Where(card => !current.Contains(card)).ToList())
        {
            _cells.Remove(card);
        }

        // Keeps the order of Owner.Cells. For example, with cells A and B where only A is cached,
        // A's peer is reused and a new peer for B is created and stored.
        return cells.Select(cell => _cells.TryGetValue(cell.Card, out var peer)
            ? peer
            : _cells[cell.Card] = new TurnCellAutomationPeer(Owner, cell)).ToList();
    }
}

internal sealed class TurnCellAutomationPeer : AutomationPeer, IInvokeProvider
{
    private readonly TurnCellsControl _owner;
    private AutomationPeer? _parent;

    public TurnCellAutomationPeer(TurnCellsControl owner, TurnHeatmapCell cell)
    {
        _owner = owner;
        Cell = cell;
    }

    public TurnHeatmapCell Cell { get; private set; }

    public void Update(TurnHeatmapCell next)
    {
        var previous = Cell;
        Cell = next;
        // Replacing a cell whose description is unchanged raises no event.
        if (previous.Description != next.Description)
        {
            RaisePropertyChangedEvent(AutomationElementIdentifiers.NameProperty, previous.Description, next.Description);
        }
    }

    public void Invoke() => _owner.Pick(Cell);

    protected override void BringIntoViewCore()
    {
        if (_owner.SlotOf(Cell.Card) is { } slot)
        {
            _owner.BringIntoView(slot);
        }
    }

    protected override string? GetAcceleratorKeyCore() => null;

    protected override string? GetAccessKeyCore() => null;

    protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Button;

    protected override string GetAutomationIdCore() => Cell.Card;

    protected override Rect GetBoundingRectangleCore()
    {
        // Returns an empty rect when the card has no slot, the control is not in a top level, or
        // no transform exists.
        if (_owner.SlotOf(Cell.Card) is not { } slot ||
            TopLevel.GetTopLevel(_owner) is not { } topLevel ||
            _owner.TransformToVisual(topLevel) is not { } transform)
        {
            return default;
        }

        return slot.TransformToAABB(transform);
    }

    protected override IReadOnlyList<AutomationPeer> GetOrCreateChildrenCore() => Array.Empty<AutomationPeer>();

    protected override string GetClassNameCore() => "TurnCell";

    protected override AutomationPeer? GetLabeledByCore() => null;

    protected override string GetNameCore() => Cell.Description;

    protected override AutomationPeer? GetParentCore() => _parent;

    /// <summary>
    /// Only the peer for the focused card reports focus, and only while the control holds focus.
    /// </summary>
    protected override bool HasKeyboardFocusCore() => _owner.IsFocused && _owner.FocusedCard == Cell.Card;

    protected override bool IsContentElementCore() => true;

    protected override bool IsControlElementCore() => true;

    protected override bool IsEnabledCore() => _owner.IsEffectivelyEnabled && Cell.IsPickable;

    protected override bool IsKeyboardFocusableCore() => true;

    protected override bool IsOffscreenCore() => !_owner.IsEffectivelyVisible;

    protected override void SetFocusCore() => _owner.FocusCard(Cell.Card);

    protected override bool ShowContextMenuCore() => false;

    protected override bool TrySetParent(AutomationPeer parent)
    {
        _parent = parent;
        return true;
    }
}
