/*
 * A style collection that fills itself from its XAML when constructed.
 */
using System;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public class BelrirelTheme : Styles
{
    /// <summary>
    /// The optional service provider goes straight to the XAML loader.
    /// </summary>
    public BelrirelTheme(IServiceProvider? sp = null)
        => AvaloniaXamlLoader.Load(sp, this);
}
