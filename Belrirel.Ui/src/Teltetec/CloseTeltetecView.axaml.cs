/*
 * Dialog content view whose constructor only loads the controls and layout defined in its markup.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec;

public partial class CloseTeltetecView : DialogContent
{
    public CloseTeltetecView()
    {
        InitializeComponent();
    }
}
