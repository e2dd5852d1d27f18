/*
 * Window that cancels its first close request so the view model can show a close message, closes
 * for real once its button approves, and then closes the view model.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using Avalonia.Styling;
using Belrirel.Ui.Core.AvaloniaControls;
using Belrirel.Ui.Desktop.ViewModels;
namespace Belrirel.Ui.Desktop;

public class DrillWindowView : Window
{
    /// <summary>
    /// Set only by the button handler, so the Close call it makes passes OnClosing.
    /// </summary>
    private bool _isCloseApproved;

    internal ItemsControl? BetSizeBtnCtrl;
    internal ItemsControl? ActionItems;

    public DrillWindowView()
    {

        InitializeComponent();
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // Closing goes ahead without a matching view model, after approval, or while the message
        // is showing.
        if (DataContext is not DrillWindowViewModel drillWindowViewModel || _isCloseApproved || drillWindowViewModel.IsShowingCloseMessage)
        {
            base.OnClosing(e);
            return;
        }

        drillWindowViewModel.IsShowingCloseMessage = true;
        // Cancelling keeps the window open while the message is shown.
        e.Cancel = true;
    }

    protected override void OnClosed(EventArgs e)
    {
            if (DataContext is ViewModelBase viewModel)
            {
                viewModel.Close();
            }
            base.OnClosed(e);
    }

    private void Button_OnClick(object? sender, RoutedEventArgs e)
    {
        // Must be set before Close, or OnClosing would cancel again.
        _isCloseApproved = true;
        this.Close();
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
        }
        this.BetSizeBtnCtrl = this.FindNameScope()?.Find<global::Avalonia.Controls.ItemsControl>("BetSizeBtnCtrl");
        this.ActionItems = this.FindNameScope()?.Find<global::Avalonia.Controls.ItemsControl>("ActionItems");
    }
}
