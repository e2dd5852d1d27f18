using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;

namespace Belrirel.Ui.Features.SimBrowser.CustomSolves;

public partial class CustomSolvesListView : UserControl
{
    public CustomSolvesListView() => InitializeComponent();

    // When a row's name field becomes visible, focus it and select its text on the next dispatcher tick.
    private void OnSolveNameFieldPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        // Fires on every property change; only the field turning visible passes.
        if (e.Property != Visual.IsVisibleProperty || e.NewValue is not true || sender is not TextBox nameField)
            return;

        // Deferred so focus runs after the visibility change has been applied.
        Dispatcher.UIThread.Post(() =>
        {
            nameField.Focus();
            nameField.SelectAll();
        });
    }
}
