/*
 * Avalonia user control whose constructor loads the layout declared in its XAML markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Desktop.Views;

public partial class MainView : UserControl
{
  public MainView()
  {
    InitializeComponent();
  }
}
