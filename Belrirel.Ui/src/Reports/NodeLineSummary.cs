using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// One line of text naming the actions that lead to the model's current node, e.g.
/// "BTN Raise 2.5 · BB Call"; it follows the model's selection. Folds in a row read as one entry.
/// </summary>
public class NodeLineSummary : TextBlock
{
    public static readonly StyledProperty<NodeNavigationModel?> ModelProperty =
        AvaloniaProperty.Register<NodeLineSummary, NodeNavigationModel?>(nameof(Model));

    protected override Type StyleKeyOverride => typeof(TextBlock);

    public NodeLineSummary()
    {
        TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis;
    }

    public NodeNavigationModel? Model
    {
        get => GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property != ModelProperty)
        {
            return;
        }

        if (change.OldValue is NodeNavigationModel oldModel)
        {
            oldModel.SelectionStateChanged -= OnSelectionStateChanged;
        }

        if (change.NewValue is NodeNavigationModel newModel)
        {
            newModel.SelectionStateChanged += OnSelectionStateChanged;
        }

        UpdateText();
    }

    private void OnSelectionStateChanged(object? sender, EventArgs e) => UpdateText();

    private void UpdateText()
    {
        var actions = Model?.GetLineActions(collapseFolds: true) ?? [];
        Text = actions.Count == 0
            ? ""
            : string.Join(" · ", actions.Select(action =>
                $"{action.PlayerName ?? action.Position?.ToString()} {(action.Count > 1 ? $"{action.Count}× " : "")}{action.Text}".Trim()));
    }
}
