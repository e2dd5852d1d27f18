using Avalonia.Controls;

namespace Belrirel.Ui.Features.Teltetec;

/// <summary>
/// The daily quiz page: the table, the hero's options and the coach chat of <see cref="TeltetecGameViewModel"/>.
/// </summary>
public partial class TeltetecGameView : UserControl
{
    public TeltetecGameView()
    {
        InitializeComponent();
    }
}
