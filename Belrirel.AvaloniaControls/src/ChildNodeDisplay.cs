/*
 * View-model for one child node entry. The constructor stores the display text, and each
 * [ObservableProperty] field becomes a generated public property that raises PropertyChanged, so
 * bound views update when the selection, review-path, end or dead flags change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Extensions;

namespace Belrirel.AvaloniaControls;

public partial class ChildNodeDisplay : ObservableObject
{
    public ChildNodeDisplay(string text, AvaloniaResourceFinder? resourceFinder = null)
    {
        Text = text;
    }

    [ObservableProperty]
    private bool _isSelected;

    [ObservableProperty]
    private bool _isMostRecentSelection;

    [ObservableProperty]
    private bool _isReviewPath;

    [ObservableProperty]
    private bool _isEndNode;

    [ObservableProperty]
    private bool _isDeadNode;

    [ObservableProperty]
    private string? _text;

    [ObservableProperty]
    private object? _tooltipOrNull;
}
