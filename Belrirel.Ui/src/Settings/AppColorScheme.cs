/*
 * Holds a named, described color scheme: a preview bitmap plus its ColorSettings.
 */
using Avalonia.Media.Imaging;
using Belrirel.Ui.Shared.UserConfiguration.Configs;

namespace Belrirel.Ui.Features.Settings;

public class AppColorScheme
{
    public Bitmap Image { get; set; }
    public string Name { get; set; } = "Unnamed";
    public string Description { get; set; } = "";
    public ColorSettings Colors { get; set; }
}
