using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Svg.Skia;

namespace Belrirel.AvaloniaTheme;

// Pieces the code-built themes call that no file of the theme defines.
public partial class DesignTheme
{
    /// <summary>
    /// What the theme builders pass to StaticResource/DynamicResource and to SVG controls: the
    /// theme itself as the parent the resource lookups start from and as the root that deferred
    /// templates hang from, and this assembly as base URI.
    /// </summary>
    private sealed class ThemeServices(DesignTheme theme) : IServiceProvider, IAvaloniaXamlIlParentStackProvider, IUriContext, IRootObjectProvider
    {
        public IEnumerable<object> Parents => [theme];

        public object RootObject => theme;

        public object IntermediateRootObject => theme;

        public Uri BaseUri { get; set; } = new("avares://Belrirel.AvaloniaTheme/");

        public object? GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }

    private static BuildContext CreateContext(IServiceProvider? serviceProvider) => new(serviceProvider);

    /// <summary>
    /// What a theme builder carries while it builds: the objects it is filling, innermost first,
    /// ahead of the outer provider's parents for resource lookups; the template's name scope; the
    /// property a markup extension is being resolved for.
    /// </summary>
    private sealed class BuildContext(IServiceProvider? outer) : IServiceProvider, IAvaloniaXamlIlParentStackProvider
    {
        private readonly List<object> _parents = [];

        public INameScope AvaloniaNameScope { get; } = (outer?.GetService(typeof(INameScope)) as INameScope)!;

        public object? IntermediateRoot { get; set; }

        public object? ProvideTargetProperty { get; set; }

        public IEnumerable<object> Parents => Enumerable.Reverse(_parents)
            .Concat((outer?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlParentStackProvider)?.Parents ?? []);

        public void PushParent(object parent) => _parents.Add(parent);

        public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

        public object? GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : outer?.GetService(serviceType);
    }

    /// <summary>
    /// The icon button's face: a border carrying the button's background, border and padding,
    /// around the SVG icon whose path is the button's Content.
    /// </summary>
    private static Func<IServiceProvider, object> BuildIconButtonTemplateContent(IServiceProvider serviceProvider) => _ =>
    {
        var scope = new NameScope();
        var icon = new SingleToneSvg(new Uri("avares://Belrirel.AvaloniaTheme/")) { Name = "PART_Icon" };
        icon[!Avalonia.Svg.Skia.Svg.PathProperty] = new TemplateBinding(ContentControl.ContentProperty);
        var border = new Border { Name = "PART_Border", Child = icon };
        border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
        border[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        scope.Register("PART_Border", border);
        scope.Register("PART_Icon", icon);
        return new TemplateResult<Control>(border, scope);
    };

    /// <summary>
    /// The shared button's face: the PART_Border its state styles colour, carrying the button's
    /// background, border and padding around the content.
    /// </summary>
    private static Func<IServiceProvider, object> CreateButtonTemplateContent(IServiceProvider serviceProvider) => _ =>
    {
        var scope = new NameScope();
        return new TemplateResult<Control>(BuildBorderedPresenter(scope, bindsForeground: false), scope);
    };

    /// <summary>
    /// One segment: the PART_Border that the segment styles colour, around its content.
    /// </summary>
    private static FuncControlTemplate<SegmentedButtonItem> BuildSegmentedButtonItemTemplate() =>
        new((_, scope) => BuildBorderedPresenter(scope, bindsForeground: true));

    /// <summary>
    /// PART_Border, taking the control's background, border, corners and padding, around
    /// PART_ContentPresenter, taking its content and alignment (and its foreground where asked);
    /// both are registered in the scope.
    /// </summary>
    private static Border BuildBorderedPresenter(INameScope scope, bool bindsForeground)
    {
        var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        if (bindsForeground)
            presenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
        presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        var border = new Border { Name = "PART_Border", Child = presenter };
        border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
        border[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        scope.Register("PART_Border", border);
        scope.Register("PART_ContentPresenter", presenter);
        return border;
    }

    /// <summary>
    /// The inline alert's face: a row of the info icon (stroked in the alert's Foreground, hidden
    /// when HasIcon is false) and the one-line text.
    /// </summary>
    private static Control Build_22(TemplatedControl parent, INameScope scope)
    {
        var icon = new SingleToneSvg(new Uri("avares://Belrirel.AvaloniaTheme/")) { Name = "PART_Icon", Width = 16, Height = 16, Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/info.svg" };
        icon[!Visual.IsVisibleProperty] = new TemplateBinding(InlineAlert.HasIconProperty);
        icon[!SingleToneSvg.StrokeProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
        var text = new TextBlock { Name = "PART_Text", TextWrapping = Avalonia.Media.TextWrapping.NoWrap };
        text[!TextBlock.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
        text[!TextBlock.TextProperty] = new TemplateBinding(InlineAlert.TextProperty);
        var root = new StackPanel { Name = "PART_Root", Orientation = Orientation.Horizontal, Spacing = 8, Children = { icon, text } };
        scope.Register("PART_Root", root);
        scope.Register("PART_Icon", icon);
        scope.Register("PART_Text", text);
        return root;
    }

    /// <summary>
    /// The date picker's day cells: seven to a row, one column per weekday.
    /// </summary>
    private static Panel? BuildDayGridItemsPanel() => new UniformGrid { Columns = 7 };

    /// <summary>
    /// One crumb: a link showing the item's label; its click reaches the Breadcrumb's command.
    /// </summary>
    private static Control BuildBreadcrumbItem(IServiceProvider serviceProvider, INameScope scope)
    {
        var link = new Link { VerticalAlignment = VerticalAlignment.Center };
        link.Bind(ContentControl.ContentProperty, new Binding(nameof(IBreadcrumbSource.BreadcrumbLabel)));
        return link;
    }

    /// <summary>
    /// The radio button's template: the indicator row, with the name scope its parts are registered in.
    /// </summary>
    private static object BuildRadioButtonTemplate(IServiceProvider serviceProvider)
    {
        var scope = new NameScope();
        return new TemplateResult<Control>(BuildRadioIndicatorTemplate(scope), scope);
    }

    /// <summary>
    /// The selection toggle card's template as the deferred template factory calls it, in the name
    /// scope the factory made.
    /// </summary>
    private static object Build_123(IServiceProvider serviceProvider) =>
        BuildSelectionToggleCardTemplate((INameScope)serviceProvider.GetService(typeof(INameScope))!);

    /// <summary>
    /// The action card's face, as the deferred template factory calls it: PART_Border (the card's
    /// surface, edge, corners and shadow) clipping the padded content, the faded icon on the right
    /// under the badge, title and description stacked at the bottom.
    /// </summary>
    private static object BuildActionCardTemplate(IServiceProvider serviceProvider)
    {
        var scope = (INameScope)serviceProvider.GetService(typeof(INameScope))!;
        var icon = new SingleToneSvg(new Uri("avares://Belrirel.AvaloniaTheme/"))
        {
            Name = "PART_Icon", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center,
            IsHitTestVisible = false, Stretch = Avalonia.Media.Stretch.Fill,
            OpacityMask = new Avalonia.Media.LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                GradientStops = { new Avalonia.Media.GradientStop(Avalonia.Media.Color.FromUInt32(0xFFFFFFFF), 0), new Avalonia.Media.GradientStop(Avalonia.Media.Color.FromUInt32(0x52FFFFFF), 1) }
            }
        };
        icon[!Layoutable.WidthProperty] = new TemplateBinding(ActionCard.IconWidthProperty);
        icon[!Layoutable.HeightProperty] = new TemplateBinding(ActionCard.IconHeightProperty);
        icon[!SingleToneSvg.FillProperty] = new TemplateBinding(ActionCard.IconFillProperty);
        icon[!SingleToneSvg.StrokeProperty] = new TemplateBinding(ActionCard.IconStrokeProperty);
        icon[!Avalonia.Svg.Skia.Svg.PathProperty] = new TemplateBinding(ActionCard.IconSourceProperty);
        icon[!Visual.RenderTransformProperty] = new TemplateBinding(ActionCard.IconTransformProperty);
        var badge = new ContentPresenter { Name = "PART_Badge", HorizontalAlignment = HorizontalAlignment.Left };
        badge[!ContentPresenter.ContentProperty] = new TemplateBinding(ActionCard.BadgeProperty);
        badge[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ActionCard.BadgeTemplateProperty);
        badge[!Visual.IsVisibleProperty] = new TemplateBinding(ActionCard.BadgeProperty) { Converter = ObjectConverters.IsNotNull };
        var title = new TextBlock { Name = "PART_Title", Classes = { "h4" }, TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis };
        title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"), BindingPriority.Template);
        title[!TextBlock.TextProperty] = new TemplateBinding(ActionCard.TitleProperty);
        var description = new TextBlock { Name = "PART_Description", Classes = { "caption" }, TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis };
        description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale300"), BindingPriority.Template);
        description[!Visual.IsVisibleProperty] = new TemplateBinding(ActionCard.DescriptionProperty) { Converter = ObjectConverters.IsNotNull };
        description[!TextBlock.TextProperty] = new TemplateBinding(ActionCard.DescriptionProperty);
        var clip = new ClippingBorder
        {
            Name = "PART_Clip",
            Child = new Panel { Children = { icon, new StackPanel { VerticalAlignment = VerticalAlignment.Bottom, Spacing = 4, Children = { badge, title, description } } } }
        };
        clip[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        clip[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
        var border = new Border { Name = "PART_Border", ClipToBounds = false, Child = clip };
        border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
        border.Bind(Border.BoxShadowProperty, border.GetResourceObservable("Elevation3"), BindingPriority.Template);
        scope.Register("PART_Border", border);
        scope.Register("PART_Clip", clip);
        scope.Register("PART_Icon", icon);
        scope.Register("PART_Badge", badge);
        scope.Register("PART_Title", title);
        scope.Register("PART_Description", description);
        return border;
    }

    /// <summary>The menu flyout's panel, as the context menu's.</summary>
    private static Control BuildMenuFlyoutPresenterTemplate(MenuFlyoutPresenter presenter, INameScope scope) => BuildMenuPanel(scope);
}

/// <summary>
/// Converters for content slots: a slot counts as present when it holds something other than an
/// empty string.
/// </summary>
public static class ContentConverters
{
    public static readonly IValueConverter IsPresent =
        new FuncValueConverter<object?, bool>(content => content is string text ? text.Length > 0 : content != null);
}
