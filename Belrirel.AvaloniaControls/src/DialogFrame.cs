/*
 * Empty ContentControl subclass; ShowPicker wraps pickers in it with width limits.
 */
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls
{
    public class DialogFrame : ContentControl
    {

    }
}
