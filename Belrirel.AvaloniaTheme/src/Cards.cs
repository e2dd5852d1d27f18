/*
 * Two selection card types that declare no members, taking all their behaviour from
 * SelectionCardBase.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Belrirel.AvaloniaTheme
{
    public class SelectionToggleCard : SelectionCardBase
    {
    }

    public class SelectionRadioCard : SelectionCardBase
    {
    }
}
