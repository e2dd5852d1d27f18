using Avalonia.Media;
using Avalonia.Media.Imaging;
using Belrirel.Core.Models;

namespace Belrirel.Ui.Desktop.ViewModels
{
    /// <summary>
    /// Represents a library paired with its image bitmap.
    /// </summary>
    public record LibraryWithImage(SimPackLibrary Library, Bitmap Image);
}
