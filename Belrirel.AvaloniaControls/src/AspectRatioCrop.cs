/*
 * Crops the control's content to a square by padding the top. When run as a size handler, it sets
 * the height of the first row in PART_TopRow to half of how far the control's height exceeds its
 * width. It also sizes the corners of both row rectangles from CornerRadius. Nothing changes until
 * all four template parts have been found.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

[TemplatePart("PART_TopRow", typeof(Grid), IsRequired = true)]
[TemplatePart("PART_BottomRow", typeof(Grid), IsRequired = true)]
[TemplatePart("PART_TopRowRect", typeof(Rectangle), IsRequired = true)]
[TemplatePart("PART_BottomRowRect", typeof(Rectangle), IsRequired = true)]
public partial class AspectRatioCrop : TemplatedControl
{
    /// <summary>
    /// These template-part references stay null until assigned, and SizeChangedHandler does nothing
    /// while any one of them is null.
    /// </summary>
    private Grid? _topRow;
    private Grid? _bottomRow;
    private Rectangle? _topRowRect;
    private Rectangle? _bottomRowRect;

    /// <summary>Corner radii of the two rows' rectangles, X across and Y down; null leaves them square.</summary>
    public static readonly new StyledProperty<Vector?> CornerRadiusProperty =
        AvaloniaProperty.Register<AspectRatioCrop, Vector?>(nameof(CornerRadius));

    /// <summary>
    /// Hides the inherited CornerRadius with a Vector-typed one, so only this class's property
    /// drives the rectangles.
    /// </summary>
    public new Vector? CornerRadius
    {
        get => GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }


    /// <summary>
    /// The top row height is (Bounds.Height - Bounds.Width) / 2, floored at 0: a control 300 tall
    /// and 200 wide gets 50 px, and one wider than tall gets 0.
    /// </summary>
    protected virtual void SizeChangedHandler(object? sender, SizeChangedEventArgs e)
    {

        if (_bottomRow is null || _topRow is null || _topRowRect is null || _bottomRowRect is null)
        {
            return;
        }

        //Set the top row height
        _topRow.RowDefinitions[0].SetCurrentValue(RowDefinition.HeightProperty, new GridLength(System.Math.Max(0d, (Bounds.Height - Bounds.Width) / 2), GridUnitType.Pixel));

        //Set the corner radius of both rows
        if (CornerRadius != null)
        {
            // Each axis takes one twentieth of its own component and falls back to the other
            // component when its own is zero. (60, 20) gives RadiusX 3 and RadiusY 1, and (0, 40)
            // gives 2 and 2. A null CornerRadius leaves the current radii untouched, and radii
            // only refresh on a size change.
            _topRowRect.SetCurrentValue(Rectangle.RadiusXProperty, CornerRadius.Value.X == 0 ? CornerRadius.Value.Y / 20 : CornerRadius.Value.X / 20);
            _topRowRect.SetCurrentValue(Rectangle.RadiusYProperty, CornerRadius.Value.Y == 0 ? CornerRadius.Value.X / 20 : CornerRadius.Value.Y / 20);
            _bottomRowRect.SetCurrentValue(Rectangle.RadiusXProperty, CornerRadius.Value.X == 0 ? CornerRadius.Value.Y / 20 : CornerRadius.Value.X / 20);
            _bottomRowRect.SetCurrentValue(Rectangle.RadiusYProperty, CornerRadius.Value.Y == 0 ? CornerRadius.Value.X / 20 : CornerRadius.Value.Y / 20);
        }
    }
}
