/*
 * Resource dictionary for the spinner; its constructor adds no entries.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace Belrirel.AvaloniaControls
{
    public class SpinnerResources : ResourceDictionary
    {
        public SpinnerResources()
        {
        }
    }
}
