/*
 * Lays out its visible children in a single row when they fit the available width, and otherwise
 * stacks them vertically at full width. Measure decides the mode, stores it in _stack and sets the
 * :wrapped pseudo-class on each visible child so that styles can react. Arrange reads _stack, so
 * it depends on a preceding measure of the same children. In row mode the last visible child takes
 * whatever width the others leave.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Layout;

namespace Belrirel.AvaloniaControls;

[PseudoClasses(WrappedPseudoClass)]
public class FlowWrapPanel : Panel
{
    public static readonly StyledProperty<double> HorizontalSpacingProperty =
        AvaloniaProperty.Register<FlowWrapPanel, double>(nameof(HorizontalSpacing));

    public static readonly StyledProperty<double> VerticalSpacingProperty =
        AvaloniaProperty.Register<FlowWrapPanel, double>(nameof(VerticalSpacing));

    private const  string   WrappedPseudoClass = ":wrapped";
    /// <summary>
    /// True when the last measure chose the stacked layout; ArrangeOverride picks its arrangement
    /// from it.
    /// </summary>
    private        bool     _stack;


    public double HorizontalSpacing
    {
        get => GetValue(HorizontalSpacingProperty);
        set => SetValue(HorizontalSpacingProperty, value);
    }

    public double VerticalSpacing
    {
        get => GetValue(VerticalSpacingProperty);
        set => SetValue(VerticalSpacingProperty, value);
    }

    static FlowWrapPanel()
    {
        AffectsMeasure<FlowWrapPanel>(HorizontalSpacingProperty, VerticalSpacingProperty);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        var visible = GetVisibleChildren();

        if (visible.Count == 0)
        {
            _stack = false;
            return new Size();
        }

        var totalWidth  = 0.0;
        var maxHeight   = 0.0;
        var hSpacing    = HorizontalSpacing;

        for (var i = 0; i < visible.Count; i++)
        {
            // Unlimited space gives each child's natural single-line width, which the fit test
            // below needs.
            visible[i].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var child       = visible[i].DesiredSize;
            totalWidth     += child.Width;
            if (i > 0) totalWidth += hSpacing;
            if (child.Height > maxHeight) maxHeight = child.Height;
        }

        // Example: children 100, 120 and 80 wide with spacing 10 total 320; with 315 available,
        // 320 > 315.5, so the panel stacks, while with 320 available it stays a row. A total up to
        // half a unit over the width still counts as fitting, and an infinite available width
        // always keeps the row.
        _stack = totalWidth > availableSize.Width + 0.5;

        SetWrappedPseudoClass(visible, _stack);

        // The row's width is clamped to the available width, and its height is that of the tallest
        // child.
        if (!_stack)
            return new Size(Math.Min(totalWidth, availableSize.Width), maxHeight);

        return MeasureStacked(visible, availableSize);
    }

    private Size MeasureStacked(List<Control> visible, Size availableSize)
    {
        var totalHeight = 0.0;
        var maxWidth    = 0.0;
        var vSpacing    = VerticalSpacing;

        for (var i = 0; i < visible.Count; i++)
        {
            // Children are measured a second time, now limited to the panel width, so they can
            // wrap or shrink inside it.
            visible[i].Measure(new Size(availableSize.Width, double.PositiveInfinity));
            var child   = visible[i].DesiredSize;
            totalHeight += child.Height;
            // Spacing goes only between children, never after the last one.
            if (i < visible.Count - 1) totalHeight += vSpacing;
            if (child.Width > maxWidth) maxWidth = child.Width;
        }

        return new Size(maxWidth, totalHeight);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var visible = GetVisibleChildren();
        // With no visible children, the panel takes the whole final size.
        if (visible.Count == 0) return finalSize;

        return !_stack
            ? ArrangeRow(visible, finalSize)
            : ArrangeStacked(visible, finalSize);
    }

    private Size ArrangeStacked(List<Control> visible, Size finalSize)
    {
        var y           = 0.0;
        var vSpacing    = VerticalSpacing;

        for (var i = 0; i < visible.Count; i++)
        {
            var desired = visible[i].DesiredSize;

            // Each child spans the full width at its desired height, placed one below the other.
            visible[i]
                .Arrange(new Rect(0, y, finalSize.Width, desired.Height));

            y += desired.Height;

            if (i < visible.Count - 1) y += vSpacing;
        }

        return finalSize;
    }


    private Size ArrangeRow(List<Control> visible, Size finalSize)
    {
        var hSpacing        = HorizontalSpacing;
        // Every child but the last keeps its desired width, and the last one fills the remaining
        // space.
        var fixedCount      = visible.Count - 1;
        var fixedTotalWidth = 0.0;

        for (var i = 0; i < fixedCount; i++)
        {
            var desired = visible[i].DesiredSize;

            visible[i]
                .Arrange(new Rect(fixedTotalWidth, 0, desired.Width, finalSize.Height));

            fixedTotalWidth += desired.Width + hSpacing;
        }

        // Example: with a final width of 300 and leading children 100 and 80 wide with spacing 10,
        // fixedTotalWidth is 200 because spacing is added after each leading child, so the last
        // child gets 100; Math.Max keeps that width from going negative.
        var pointsWidth = Math.Max(0, finalSize.Width - fixedTotalWidth);
        visible[fixedCount]
            .Arrange(new Rect(fixedTotalWidth, 0, pointsWidth, finalSize.Height));


        return finalSize;
    }

    private static void SetWrappedPseudoClass(List<Control> visible, bool wrapped)
    {
        for (var i = 0; i < visible.Count; i++)
            ((IPseudoClasses)visible[i].Classes).Set(WrappedPseudoClass, wrapped);
    }

    private List<Control> GetVisibleChildren()
    {
        // Hidden children are left out of measuring, arranging, spacing and the pseudo-class.
        var result = new List<Control>(Children.Count);
        for (var i = 0; i < Children.Count; i++)
            if (Children[i].IsVisible)
                result.Add(Children[i]);
        return result;
    }
}
