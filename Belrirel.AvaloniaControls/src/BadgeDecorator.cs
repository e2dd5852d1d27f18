using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Metadata;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Container for overlaying a badge panel over a child visual.
/// </summary>
public class BadgeDecorator : Control
{
    private readonly BadgePanel _badgePanel = new();

    public Controls Badges => _badgePanel.Children;

    #region Public Properties

    /// <summary>
    /// The single visual child.
    /// </summary>
    [Content]
    public Control Child
    {
        get => GetValue(ChildProperty);
        set => SetValue(ChildProperty, value);
    }

    /// <summary>
    /// Convenient attached property that defines badge's offsets and anchors
    /// over its owner, like TopLeft, Right.
    /// If specified, it supercedes RootAnchor and BadgeAnchor.
    /// </summary>
    public static BadgePlacement? GetPlacement(Control element) =>
        element.GetValue(PlacementProperty);

    /// <summary>
    /// Convenient attached property that defines badge's offsets and anchors
    /// over its owner, like TopLeft, Right.
    /// If specified, it supercedes RootAnchor and BadgeAnchor.
    /// </summary>
    public static void SetPlacement(Control element, BadgePlacement? value) =>
        element.SetValue(PlacementProperty, value);

    /// <summary>
    /// The anchor on the root element to which the badge is attached.
    /// If not set, it could be determined by Placement attached property.
    /// </summary>
    public static Point GetRootAnchor(Control element) =>
        element.GetValue(RootAnchorProperty);

    /// <summary>
    /// The anchor on the root element to which the badge is attached.
    /// If not set, it could be determined by Placement attached property.
    /// </summary>
    public static void SetRootAnchor(Control element, Point value) =>
        element.SetValue(RootAnchorProperty, value);

    /// <summary>
    /// The anchor on the badge element that is attached to.
    /// </summary>
    public static Point GetBadgeAnchor(Control element) =>
        element.GetValue(BadgeAnchorProperty);

    /// <summary>
    /// The anchor on the badge element that is attached to.
    /// </summary>
    public static void SetBadgeAnchor(Control element, Point value) =>
        element.SetValue(BadgeAnchorProperty, value);

    /// <summary>
    /// The offset to the root anchored position.
    /// </summary>
    public static Point GetOffset(Control element) =>
        element.GetValue(OffsetProperty);

    /// <summary>
    /// The offset to the root anchored position.
    /// </summary>
    public static void SetOffset(Control element, Point value) =>
        element.SetValue(OffsetProperty, value);

    #endregion

    #region Static Constructors

    /// <summary>
    /// NaN marks RootAnchor as unset so ResolveRootAnchor can fall back to Placement.
    /// </summary>
    private static readonly Point _defaultRootAnchor = new(double.NaN, double.NaN);
    /// <summary>
    /// Centres the badge on its root anchor by default, so it half overlaps the edge or corner.
    /// </summary>
    private static readonly Point _defaultBadgeAnchor = new(0.5, 0.5);

    /// <summary>
    /// The single visual child property.
    /// </summary>
    public static readonly StyledProperty<Control> ChildProperty
        = AvaloniaProperty.Register<BadgeDecorator, Control>(nameof(Child));


    /// <summary>
    /// Convenient attached property that defines RootAnchor + BadgeAnchor + AnchorOffset
    /// of a badge.
    /// </summary>
    public static readonly AttachedProperty<BadgePlacement?> PlacementProperty =
        AvaloniaProperty.RegisterAttached<BadgeDecorator, Control, BadgePlacement?>(
            "Placement",
            null);

    /// <summary>
    /// The anchor on the root element to which the badge is attached.
    /// If not set, it could be determined by Placement attached property.
    /// </summary>
    public static readonly AttachedProperty<Point> RootAnchorProperty =
        AvaloniaProperty.RegisterAttached<BadgeDecorator, Control, Point>(
            "RootAnchor",
            _defaultRootAnchor);


    /// <summary>
    /// The anchor on the badge element that is attached to.
    /// </summary>
    public static readonly AttachedProperty<Point> BadgeAnchorProperty =
        AvaloniaProperty.RegisterAttached<BadgeDecorator, Control, Point>(
            "BadgeAnchor",
            _defaultBadgeAnchor);


    /// <summary>
    /// The offset to the root anchored position.
    /// </summary>
    public static readonly AttachedProperty<Point> OffsetProperty =
        AvaloniaProperty.RegisterAttached<BadgeDecorator, Control, Point>(
            "Offset");

    #endregion

    #region Handlers and Utilities

    static BadgeDecorator()
    {
        // by default, do not clip the content, to allow slightly badge overflow
        ClipToBoundsProperty.OverrideDefaultValue<BadgeDecorator>(false);

        // by default, stretch the badge decorator to its container's maximum available size
        HorizontalAlignmentProperty.OverrideDefaultValue<BadgeDecorator>(HorizontalAlignment.Stretch);
        VerticalAlignmentProperty.OverrideDefaultValue<BadgeDecorator>(VerticalAlignment.Stretch);

        // update the single child visual content
        ChildProperty.Changed.AddClassHandler<BadgeDecorator>(
            (d, e) => d.OnChildChanged(e));
    }

    public BadgeDecorator()
    {
        // The badge panel is added first, so it stays last once Child is inserted at index 0 and
        // draws above it.
        AddChild(_badgePanel);
    }


    /// <summary>
    /// Get the root anchor of a badge.
    /// </summary>
    private static Point ResolveRootAnchor(Control badge)
    {
        Point rootAnchor = GetRootAnchor(badge);
        // RootAnchor is used only when both coordinates are set; one NaN coordinate falls back to
        // Placement. When RootAnchor is fully set, Placement is ignored.
        if (!double.IsNaN(rootAnchor.X) && !double.IsNaN(rootAnchor.Y))
        {
            return rootAnchor;
        }

        // Placement affects only the root anchor; BadgeAnchor and Offset still come from their own
        // properties.
        return GetPlacement(badge) switch
        {
            BadgePlacement.TopLeft => new Point(0, 0),
            BadgePlacement.Top => new Point(0.5, 0),
            BadgePlacement.TopRight => new Point(1, 0),
            BadgePlacement.Left => new Point(0, 0.5),
            BadgePlacement.Center => new Point(0.5, 0.5),
            BadgePlacement.Right => new Point(1, 0.5),
            BadgePlacement.BottomLeft => new Point(0, 1),
            BadgePlacement.Bottom => new Point(0.5, 1),
            BadgePlacement.BottomRight => new Point(1, 1),
            _ => new Point(1, 0) // default is to stick top right
        };
    }

    #endregion

    #region BadgeDecorator - Layout

    protected override Size MeasureOverride(Size availableSize)
    {
        Size resultSize = new(0, 0);

        if (Child != null)
        {
            Child.Measure(availableSize);
            resultSize = Child.DesiredSize;
        }

        // The badge panel is measured but its size is not used; the result comes from Child alone,
        // or zero when Child is null.
        _badgePanel.Measure(availableSize);

        return resultSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        Child?.Arrange(new Rect(finalSize));
        // Both get the same full rect, so badge anchors are relative to the area Child fills.
        _badgePanel.Arrange(new Rect(finalSize));

        return finalSize;
    }

    /// Set visual behaviors on child changed.
    private void OnChildChanged(AvaloniaPropertyChangedEventArgs e)
    {
        if (e.OldValue is Control oldChild)
        {
            // The old child must lose its logical parent before a new one is attached.
            RemoveChild(oldChild);
        }

        if (e.NewValue is Control newChild)
        {
            // Index 0 keeps the child below the badge panel.
            InsertChild(0, newChild);
        }

        // A new or removed child changes the desired size.
        InvalidateMeasure();
    }

    private void AddChild(Control child)
    {
        ((ISetLogicalParent)child).SetParent(this);

        LogicalChildren.Add(child);     // for styling system
        VisualChildren.Add(child);      // for rendering.
    }

    private void InsertChild(int index, Control child)
    {
        ((ISetLogicalParent)child).SetParent(this);

        LogicalChildren.Insert(index, child);     // for styling system
        VisualChildren.Insert(index, child);      // for rendering.
    }

    private void RemoveChild(Control child)
    {
        ((ISetLogicalParent)child).SetParent(null);

        LogicalChildren.Remove(child);
        VisualChildren.Remove(child);
    }



    private sealed class BadgePanel : Panel
    {
        static BadgePanel()
        {
            // Together with the decorator's own default, this lets badges pushed past the edges
            // stay visible.
            ClipToBoundsProperty.OverrideDefaultValue<BadgePanel>(false);
            // Changing any of these attached properties on a badge re-runs this panel's arrange
            // pass.
            AffectsParentArrange<BadgePanel>(PlacementProperty, RootAnchorProperty, BadgeAnchorProperty, OffsetProperty);
        }

        // NOTE: a trick to avoid measuring error caused by descendant/self anchor ratio to size over 100%,
        // which then causes infinite-measuring forever.
        protected override Size MeasureOverride(Size availableSize)
        {
            Size infiniteSize = new(double.PositiveInfinity, double.PositiveInfinity);

            foreach (var badge in Children)
            {
                // Infinite space lets each badge report its natural size, which ArrangeOverride
                // uses as-is.
                badge.Measure(infiniteSize);
            }

            // Returning zero keeps badges from ever adding to the decorator's size; only Child
            // decides it.
            return new(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var badge in Children)
            {
                Point rootAnchor = ResolveRootAnchor(badge);
                Point badgeAnchor = GetBadgeAnchor(badge);
                var badgeOffset = GetOffset(badge);

                // Badge position = root anchor scaled by the panel size, minus badge anchor scaled
                // by the badge size, plus offset. For a 100x40 panel, root anchor (1,0), a 20x20
                // badge, badge anchor (0.5,0.5) and zero offset: x = 100 - 10 = 90, y = 0 - 10 =
                // -10, so the badge straddles the top-right corner.
                double badgeX = finalSize.Width * rootAnchor.X - badge.DesiredSize.Width * badgeAnchor.X + badgeOffset.X;
                double badgeY = finalSize.Height * rootAnchor.Y - badge.DesiredSize.Height * badgeAnchor.Y + badgeOffset.Y;

                badge.Arrange(new Rect(new Point(badgeX, badgeY), badge.DesiredSize));
            }

            return finalSize;
        }
    }

    #endregion

}
