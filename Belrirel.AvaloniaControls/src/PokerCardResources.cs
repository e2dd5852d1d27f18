/*
 * Resource dictionary that stores 7 and 9 under PokerCard's width and height ratio keys.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace Belrirel.AvaloniaControls;

public class PokerCardResources : ResourceDictionary
{
    public PokerCardResources()
    {
        Add(PokerCard.ResourceKeys.CardWidthRatio, 7);
        Add(PokerCard.ResourceKeys.CardHeightRatio, 9);
    }
}
