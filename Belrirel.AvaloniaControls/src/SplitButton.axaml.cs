/*
 * A style collection that loads its styles from the matching XAML.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public class IxbeToTheme : Styles
{
    public IxbeToTheme()
    {
        // Without this call the collection stays empty.
        AvaloniaXamlLoader.Load(this);
    }
}
