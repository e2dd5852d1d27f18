/*
 * Builds in code the control tree for window decorations that the app draws itself. It has three
 * parts: an underlay with the frame border and title bar strip, an overlay with a title text panel
 * and caption buttons, and a popover used for full screen with its own buttons.
 * BuildDrawnDecorationsContent calls the three builders with one name scope, and every PART_
 * element is registered there so template logic can find it by name. Sizes and visibility come
 * from template bindings to WindowDrawnDecorations properties, and brushes come from resource
 * bindings that follow resource changes.
 */
#nullable disable
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Chrome;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Key of the control theme given to every caption button. It is resolved once per button while
    /// the tree is built, not tracked afterwards.
    /// </summary>
    private const string CaptionButtonThemeKey = "FluentDrawnCaptionButton";
    /// <summary>
    /// Resource key bound to each glyph's Fill, so glyph colour follows that resource.
    /// </summary>
    private const string CaptionButtonForegroundKey = "CaptionButtonForeground";

    /// <summary>
    /// Path mini-language geometry parsed by CreateGlyph. The coordinate scale does not matter
    /// because each glyph is stretched inside an 11-unit-wide viewbox.
    /// </summary>
    private const string FullScreenGlyph = "M2048 2048v-819h-205v469l-1493 -1493h469v-205h-819v819h205v-469l1493 1493h-469v205h819z";
    private const string ExitFullScreenGlyph = "M205 1024h819v-819h-205v469l-674 -674l-145 145l674 674h-469v205zM1374 1229h469v-205h-819v819h205v-469l674 674l145 -145z";
    private const string MinimizeGlyph = "M2048 1229v-205h-2048v205h2048z";
    private const string MaximizeGlyph = "M2048 2048v-2048h-2048v2048h2048zM1843 1843h-1638v-1638h1638v1638z";
    private const string CloseGlyph = "M1169 1024l879 -879l-145 -145l-879 879l-879 -879l-145 145l879 879l-879 879l145 145l879 -879l879 879l145 -145z";

    /// <summary>
    /// The underlay, overlay and popover share one name scope, so every registered name must be
    /// unique across all three. That is why the popover buttons use their own PART_Popover names.
    /// </summary>
    private WindowDrawnDecorationsContent BuildDrawnDecorationsContent(INameScope nameScope)
    {
        var content = new WindowDrawnDecorationsContent();
        content.Underlay = BuildUnderlay(nameScope);
        content.Overlay = BuildOverlay(nameScope);
        content.FullscreenPopover = BuildFullscreenPopover(nameScope);
        return content;
    }

    private static Panel BuildUnderlay(INameScope nameScope)
    {
        var underlay = RegisterTemplatePart(nameScope, new Panel(), "PART_UnderlayWrapper");

        // The frame border's thickness follows FrameThickness. Hit testing is off, so the border
        // never captures pointer input meant for what lies beneath it.
        var windowBorder = RegisterTemplatePart(nameScope, new Border(), "PART_WindowBorder");
        BindResource(windowBorder, Border.BackgroundProperty, "SystemControlTransparentBrush");
        BindResource(windowBorder, Border.BorderBrushProperty, "SystemControlForegroundBaseMediumBrush");
        BindToTemplate(windowBorder, Border.BorderThicknessProperty, WindowDrawnDecorations.FrameThicknessProperty);
        windowBorder.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
        underlay.Children.Add(windowBorder);

        // The title bar strip is sized by TitleBarHeight, hidden when HasTitleBar is false, and
        // tagged with the TitleBar element role.
        var titleBar = RegisterTemplatePart(nameScope, new Panel(), "PART_TitleBar");
        BindToTemplate(titleBar, Layoutable.HeightProperty, WindowDrawnDecorations.TitleBarHeightProperty);
        titleBar.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
        BindResource(titleBar, Panel.BackgroundProperty, "TitleBarBackgroundBrush");
        BindToTemplate(titleBar, Visual.IsVisibleProperty, WindowDrawnDecorations.HasTitleBarProperty);
        titleBar.SetValue(WindowDecorationProperties.ElementRoleProperty, WindowDecorationsElementRole.TitleBar, BindingPriority.Template);
        underlay.Children.Add(titleBar);

        return underlay;
    }

    /// <summary>
    /// Instance method, because caption buttons look up their theme through this Styles object's
    /// resources.
    /// </summary>
    private Panel BuildOverlay(INameScope nameScope)
    {
        var overlay = RegisterTemplatePart(nameScope, new Panel(), "PART_OverlayWrapper");

        // Empty, named panel kept in step with the title bar's height and visibility. Hit testing
        // is off so it does not block the title bar under it.
        var titleTextPanel = RegisterTemplatePart(nameScope, new Panel(), "PART_TitleTextPanel");
        BindToTemplate(titleTextPanel, Layoutable.HeightProperty, WindowDrawnDecorations.TitleBarHeightProperty);
        titleTextPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
        titleTextPanel.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
        BindToTemplate(titleTextPanel, Visual.IsVisibleProperty, WindowDrawnDecorations.HasTitleBarProperty);
        overlay.Children.Add(titleTextPanel);

        // Right-aligned button row. Children are added left to right: full screen, minimize,
        // maximize, close.
        var overlayPanel = RegisterTemplatePart(nameScope, new StackPanel(), "PART_OverlayPanel");
        BindToTemplate(overlayPanel, Layoutable.HeightProperty, WindowDrawnDecorations.TitleBarHeightProperty);
        overlayPanel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
        overlayPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
        BindToTemplate(overlayPanel, Visual.IsVisibleProperty, WindowDrawnDecorations.HasTitleBarProperty);
        ConfigureCaptionButtonPanel(overlayPanel);

        // The glyph path is registered under its own name as well, so it can be reached separately
        // from its button.
        overlayPanel.Children.Add(CreateCaptionButton(
            nameScope,
            "PART_FullScreenButton",
            WindowDecorationsElementRole.FullScreenButton,
            RegisterTemplatePart(nameScope, CreateGlyph(FullScreenGlyph), "FullScreenButtonPath")));

        overlayPanel.Children.Add(CreateCaptionButton(
            nameScope,
            "PART_MinimizeButton",
            WindowDecorationsElementRole.MinimizeButton,
            CreateGlyph(MinimizeGlyph)));

        // The maximize glyph is registered as RestoreButtonPath and drawn rotated by -90 degrees
        // through the viewbox's render transform.
        overlayPanel.Children.Add(CreateCaptionButton(
            nameScope,
            "PART_MaximizeButton",
            WindowDecorationsElementRole.MaximizeButton,
            RegisterTemplatePart(nameScope, CreateGlyph(MaximizeGlyph), "RestoreButtonPath"),
            new RotateTransform(-90)));

        overlayPanel.Children.Add(CreateCloseButton(nameScope, "PART_CloseButton"));

        overlay.Children.Add(overlayPanel);
        return overlay;
    }

    /// <summary>
    /// The popover panel itself is not registered. Its height binds to DefaultTitleBarHeight rather
    /// than TitleBarHeight, and it also carries the TitleBar role.
    /// </summary>
    private Panel BuildFullscreenPopover(INameScope nameScope)
    {
        var popover = new Panel();
        BindToTemplate(popover, Layoutable.HeightProperty, WindowDrawnDecorations.DefaultTitleBarHeightProperty);
        popover.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
        BindResource(popover, Panel.BackgroundProperty, "SystemControlBackgroundChromeMediumLowBrush");
        popover.SetValue(WindowDecorationProperties.ElementRoleProperty, WindowDecorationsElementRole.TitleBar, BindingPriority.Template);

        var buttonPanel = new StackPanel();
        buttonPanel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
        ConfigureCaptionButtonPanel(buttonPanel);

        // A second full-screen button, under a distinct name, shows the exit glyph instead of the
        // enter glyph.
        buttonPanel.Children.Add(CreateCaptionButton(
            nameScope,
            "PART_PopoverFullScreenButton",
            WindowDecorationsElementRole.FullScreenButton,
            CreateGlyph(ExitFullScreenGlyph)));

        buttonPanel.Children.Add(CreateCloseButton(nameScope, "PART_PopoverCloseButton"));

        popover.Children.Add(buttonPanel);
        return popover;
    }

    /// <summary>
    /// Shared row layout: horizontal, 2 units between buttons, and a font size of 10 that the
    /// children inherit.
    /// </summary>
    private static void ConfigureCaptionButtonPanel(StackPanel panel)
    {
        panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        panel.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);
        panel.SetValue(TextElement.FontSizeProperty, 10d, BindingPriority.Template);
    }

    /// <summary>
    /// Built like any caption button, then given fixed background and border brushes that are set
    /// directly rather than taken from resources.
    /// </summary>
    private Button CreateCloseButton(INameScope nameScope, string name)
    {
        var closeButton = CreateCaptionButton(
            nameScope,
            name,
            WindowDecorationsElementRole.CloseButton,
            CreateGlyph(CloseGlyph));
        closeButton.SetValue(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0xFFE81123u), BindingPriority.Template);
        closeButton.SetValue(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0xFFF1707Au), BindingPriority.Template);
        return closeButton;
    }

    /// <summary>
    /// A missing or non-ControlTheme resource makes the "as" cast yield null, so the button is left
    /// with a null Theme.
    /// </summary>
    private Button CreateCaptionButton(INameScope nameScope, string name, WindowDecorationsElementRole role, Path glyph, ITransform glyphTransform = null)
    {
        var button = RegisterTemplatePart(nameScope, new Button(), name);
        // A zero minimum height lets the row's bound title bar height decide the button height.
        button.SetValue(Layoutable.MinHeightProperty, 0d, BindingPriority.Template);
        button.SetValue(StyledElement.ThemeProperty, FindStaticResource(CaptionButtonThemeKey) as ControlTheme, BindingPriority.Template);
        button.SetValue(WindowDecorationProperties.ElementRoleProperty, role, BindingPriority.Template);

        // The glyph box is 11 wide with a margin of 2 on each side, so each button's content
        // measures 15 wide (2 + 11 + 2) before any padding the theme adds.
        var viewbox = new Viewbox();
        viewbox.SetValue(Layoutable.WidthProperty, 11d, BindingPriority.Template);
        viewbox.SetValue(Layoutable.MarginProperty, new Thickness(2d), BindingPriority.Template);
        // Only the maximize button passes a transform. The others keep the viewbox untransformed.
        if (glyphTransform != null)
        {
            viewbox.SetValue(Visual.RenderTransformProperty, glyphTransform, BindingPriority.Template);
        }
        viewbox.Child = glyph;

        button.Content = viewbox;
        return button;
    }

    /// <summary>
    /// The geometry is parsed once per glyph, and each Path gets its own Geometry instance.
    /// UniformToFill keeps the aspect ratio while filling the viewbox.
    /// </summary>
    private static Path CreateGlyph(string data)
    {
        var glyph = new Path();
        glyph.SetValue(Path.DataProperty, Geometry.Parse(data), BindingPriority.Template);
        BindResource(glyph, Shape.FillProperty, CaptionButtonForegroundKey);
        glyph.SetValue(Shape.StretchProperty, Stretch.UniformToFill, BindingPriority.Template);
        return glyph;
    }

    /// <summary>
    /// Looks in this Styles object's resources first, with no theme variant. It then tries the
    /// current Application with its actual theme variant and returns null if both fail or there is
    /// no application.
    /// </summary>
    private object FindStaticResource(object key)
    {
        if (TryGetResource(key, null, out var value))
        {
            return value;
        }

        var application = Application.Current;
        if (application != null && application.TryGetResource(key, application.ActualThemeVariant, out value))
        {
            return value;
        }

        return null;
    }

    /// <summary>
    /// Sets Name and registers the element in the scope, then returns it so calls can be nested in
    /// expressions.
    /// </summary>
    private static T RegisterTemplatePart<T>(INameScope nameScope, T element, string name) where T : StyledElement
    {
        element.Name = name;
        nameScope.Register(name, element);
        return element;
    }

    /// <summary>
    /// The resource observable pushes a new value whenever the resource under that key changes, so
    /// the property tracks theme switches.
    /// </summary>
    private static void BindResource(Control target, AvaloniaProperty property, string resourceKey)
    {
        target.Bind(property, target.GetResourceObservable(resourceKey), BindingPriority.Template);
    }

    /// <summary>
    /// Binds the target property to the given property of the templated parent, so changes to that
    /// property flow through automatically.
    /// </summary>
    private static void BindToTemplate(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty templateProperty)
    {
        target.Bind(property, new TemplateBinding(templateProperty).ProvideValue());
    }
}
