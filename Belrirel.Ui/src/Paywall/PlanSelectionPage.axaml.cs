/*
 * Supplies converters and a layout decorator for the plan selection paywall view. The decorator
 * lets its child fill whatever height the parent finally gives it, without asking for any height
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Returns true when both bound values give the same string, so values of different types that
/// print alike count as equal, and two nulls count as equal.
/// </summary>
public class EqualConverter : IMultiValueConverter
{
    public static readonly EqualConverter Instance = new();

    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values == null || values.Count != 2)
        {
            return false;
        }
        var first = values[0]?.ToString();
        var second = values[1]?.ToString();
        return first == second;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}

public class FlexibleHeightDecorator : Decorator
{

    protected override Size MeasureOverride(Size availableSize)
    {
        var child = Child;
        if (child is null)
        {
            return new Size();
        }

        // With unbounded height, the child is measured against the larger of MinHeight and the
        // last arranged height, not against infinity.
        double height = double.IsInfinity(availableSize.Height) ?
                        Math.Max(MinHeight, Bounds.Height) : availableSize.Height;

        child.Measure(availableSize.WithHeight(height));

        var desiredSize = child.DesiredSize;

        // Reporting zero height keeps the decorator from pushing its parent taller, and only the
        // child's width is passed up.
        return new Size(desiredSize.Width, 0);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        Child?.Measure(finalSize);
        return base.ArrangeOverride(finalSize);
    }
}

public sealed record CurrentPlanCardItem(string Title);

public sealed class MobilePlanCardRowConverter : IMultiValueConverter
{
    public static readonly MobilePlanCardRowConverter Instance = new();

    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        var isCurrentPlanCard = values.Count > 0 && values[0] is true;
        var currentPlanTitle = values.Count > 1 ? values[1] as string : null;
        var plans = values.Count > 2 && values[2] is IEnumerable<MobilePlanProductDisplay> mobilePlans
            ? mobilePlans
            : Array.Empty<MobilePlanProductDisplay>();

        var rows = new List<object>();
        if (isCurrentPlanCard)
        {
            // When shown, the current-plan card is always the first row, ahead of the plans in
            // their given order.
            rows.Add(new CurrentPlanCardItem(currentPlanTitle));
        }

        rows.AddRange(plans);
        return rows;
    }
}
