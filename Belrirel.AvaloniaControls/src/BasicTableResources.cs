/*
 * Resource dictionary that stores the value 3 under BasicTable's FontWithSmartUnitDensity key.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace Belrirel.AvaloniaControls;

public class BasicTableResources : ResourceDictionary
{
    public BasicTableResources()
    {
        Add(BasicTable.ResourceKeys.FontWithSmartUnitDensity, 3);
    }
}
