/*
 * Avalonia user control whose content is built from its XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models;
using System.Runtime.CompilerServices;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class Options : UserControl
{
    public Options()
    {
        // Must run before any code uses controls declared in the markup.
        InitializeComponent();
    }
}
