/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Desktop;

public partial class LibrarySelectionView : UserControl
{
    public LibrarySelectionView()
    {
        // Builds the controls declared in the paired markup file.
        InitializeComponent();
    }
}
