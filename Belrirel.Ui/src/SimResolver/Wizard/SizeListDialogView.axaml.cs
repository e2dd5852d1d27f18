/*
 * Focuses the amount field when the view model starts editing a new entry, tracking whichever view
 * model is the current data context.
 */
using System;
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Threading;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

public partial class SizeListDialogView : UserControl
{
    private SizeListDialogViewModel? _viewModel;

    public SizeListDialogView()
    {
        InitializeComponent(true);
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // Detaching from the previous view model stops it from still moving focus after the
        // context changes.
        if (_viewModel is not null)
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;

        _viewModel = DataContext as SizeListDialogViewModel;

        if (_viewModel is not null)
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SizeListDialogViewModel.IsEditing)
            && sender is SizeListDialogViewModel { IsEditing: true, IsNew: true })
        {
            // Posting at Loaded priority defers the focus call until queued layout work has run.
            Dispatcher.UIThread.Post(() => AmountField.Focus(), DispatcherPriority.Loaded);
        }
    }
}
