/*
 * Resource dictionary that stores the double 400.0 under SweetAlert's Width key.
 */
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls
{
    public class SweetAlertResources : ResourceDictionary
    {
        public SweetAlertResources()
        {
            Add(SweetAlert.ResourceKeys.Width, 400.0);
        }
    }
}
