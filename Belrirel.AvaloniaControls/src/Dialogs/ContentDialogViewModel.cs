/*
 * View model for a dialog that shows arbitrary content with an optional subtitle and drawer width,
 * and completes with a bool result.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls.Dialogs;

/// <summary>
/// A generic dialog view model that hosts arbitrary content.
/// </summary>
public sealed partial class ContentDialogViewModel : RequestViewModelBase<bool>
{
    [ObservableProperty]
    public partial object? Content { get; set; }

    [ObservableProperty]
    public partial string? Subtitle { get; set; }

    /// <summary>
    /// The view copies this only when its data context changes, so set it before binding.
    /// </summary>
    [ObservableProperty]
    public partial double? DrawerWidth { get; set; }

    public ContentDialogViewModel(object content, string? title = null, string? subtitle = null)
    {
        Content = content;
        Subtitle = subtitle;
        Title = title;
    }

    public ContentDialogViewModel()
    {
    }

    /// <summary>
    /// The produced result is true whatever the content.
    /// </summary>
    public override bool ProduceResult()
    {
        return true;
    }
}
