/*
 * Chooses the dialog placement for a responsive size, using the size-specific entry when one is
 * set.
 */
using Belrirel.AvaloniaTheme.Responsive;

using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.AvaloniaControls
{
    public static class DialogPlacementsExtensions
    {
        public static DialogPlacement Resolve(this DialogPlacements placements, ResponsiveSize size)
        {
            // If a size's entry is null, Default is used; for example, Medium with no Medium
            // placement resolves to Default, as do unlisted sizes.
            return size switch
            {
                ResponsiveSize.Small  => placements.Small ?? placements.Default,
                ResponsiveSize.Medium => placements.Medium ?? placements.Default,
                ResponsiveSize.Large  => placements.Large ?? placements.Default,
                _                     => placements.Default
            };
        }
    }
}
