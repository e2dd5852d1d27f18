/*
 * When the data context changes, copies a non-null drawer width from the dialog's view model onto
 * the view.
 */
using System;
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls.Dialogs;

public partial class ContentDialogView : DialogContent
{
    public ContentDialogView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // Other data contexts, or a null width, leave the view's existing DrawerWidth unchanged.
        if (DataContext is ContentDialogViewModel { DrawerWidth: { } width } viewModel)
        {
            DrawerWidth = width;
        }
    }
}
