/*
 * Formats setup values for display text: stack sizes, rake names and straddle types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Poker.Enums;

namespace Belrirel.AvaloniaControls.Utilities;

public static partial class TextFormatters
{
    public static string FormatStacks(IList<float> startingStacksInBb)
    {
        // If all stacks are equal, one value is shown, so [100, 100] gives "100". Otherwise they
        // are joined with dashes, so [100, 50] gives "100-50". An empty list goes to Join and
        // gives "".
        if (startingStacksInBb.Distinct().Count() == 1)
        {
            return $"{startingStacksInBb[0]}";
        }
        return string.Join('-', startingStacksInBb);
    }

    public static string FormatRakeName(string rakeName)
    {
        // A name like "5%" parses (in the current culture) to 5 and is shown as "0.05%". Names
        // that do not parse are returned unchanged.
        if (rakeName.EndsWith("%") && double.TryParse(rakeName.TrimEnd('%'), out var numerical))
        {
            return $"{numerical / 100}%";
        }
        return rakeName;
    }

    public static string FormatStraddleType(StraddleType straddleType)
    {
        // Any value outside the four named cases throws.
        return straddleType switch
        {
            StraddleType.None => "None",
            StraddleType.Single => "Single",
            StraddleType.Double => "Double",
            StraddleType.Button => "Button",
            _ => throw new ArgumentOutOfRangeException(nameof(straddleType), straddleType, null)
        };
    }
}
