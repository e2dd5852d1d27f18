/*
 * Code-behind for a user control that, after loading its XAML, passes itself and each of three
 * resource keys to Transporter.WireDataContextToResource, and closes homeSheet on a button click.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecHomeView : UserControl
{
    public TeltetecHomeView() {
        InitializeComponent();
        // Must follow InitializeComponent, which loads the XAML that defines the resources wired
        // below.
        Initialize();
    }

    private void Initialize() {
        Transporter.WireDataContextToResource(this, "teltetecCalendarBorder");
        Transporter.WireDataContextToResource(this, "teltetecMonthSelector");
        Transporter.WireDataContextToResource(this, "teltetecOverview");
    }

    /// <summary>
    /// Sender and event arguments are ignored; every click calls CloseSheet.
    /// </summary>
    private void HomeSheetButton_OnClick(Object sender, RoutedEventArgs e) => homeSheet.CloseSheet();
}
