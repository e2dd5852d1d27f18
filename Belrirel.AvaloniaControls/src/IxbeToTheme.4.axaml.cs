/*
 * Avalonia styles collection whose contents are filled in from its paired XAML when constructed.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    public IxbeToTheme(IServiceProvider serviceProvider)
    {
        // Loads the XAML into this same instance, using the provider to resolve markup services.
        AvaloniaXamlLoader.Load(serviceProvider, this);
    }
}
