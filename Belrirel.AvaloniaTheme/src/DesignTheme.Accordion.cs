/*
 * Builds the default look and the code-built template for the Accordion control.
 * BuildAccordionTheme sets default property values and installs a template factory that calls
 * BuildAccordionTemplate once for each templated instance. The template is a border around a dock
 * panel: a toggle-button header sits on top, and a content border with a presenter sits below it.
 * The header's checked state is two-way bound to the control's Expander IsExpanded value, and that
 * same value drives whether the content is visible. The nested styles find the root border by the
 * name PART_RootBorder, so that name must match the one used in the template.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;


namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private ControlTheme BuildAccordionTheme()
    {
        var theme = new ControlTheme(typeof(Accordion));
        theme.Setters.Add(new Setter(InputElement.IsTabStopProperty, false));
        // DynamicResourceExtension looks up the brush by key at runtime, so the colour follows
        // later resource changes such as a theme switch.
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
        theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
        theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16, 16, 16, 16)));
        theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
        theme.Setters.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
        // The factory ignores the templated-parent argument and builds a new tree on each call. It
        // registers named parts into the supplied name scope.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((_, scope) => BuildAccordionTemplate(scope))));

        // Targets the template's PART_RootBorder while the control has the :pointerover
        // pseudo-class, replacing its template-bound background during hover.
        var pointerOverStyle = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>().Name("PART_RootBorder"));
        pointerOverStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
        theme.Children.Add(pointerOverStyle);

        var disabledStyle = new Style(x => x.Nesting().Class(":disabled").Template().OfType<Border>().Name("PART_RootBorder"));
        // Dims the root border, and with it the whole template, to half opacity.
        disabledStyle.Setters.Add(new Setter(Visual.OpacityProperty, 0.5));
        theme.Children.Add(disabledStyle);

        return theme;
    }

    private Control BuildAccordionTemplate(INameScope scope)
    {
        var rootBorder = new Border { Name = "PART_RootBorder" };
        scope.Register("PART_RootBorder", rootBorder);
        // Template priority lets a local value or a triggered style on the part override this
        // default.
        rootBorder.SetValue(Decorator.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
        rootBorder[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        rootBorder[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        rootBorder[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        rootBorder[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

        var dockPanel = new DockPanel();
        rootBorder.Child = dockPanel;

        var header = new ToggleButton { Name = "ExpanderHeader" };
        dockPanel.Children.Add(header);
        scope.Register("ExpanderHeader", header);
        header.SetValue(TemplatedControl.PaddingProperty, new Thickness(16, 16, 16, 16), BindingPriority.Template);
        header[!ContentControl.ContentProperty] = new TemplateBinding(HeaderedContentControl.HeaderProperty);
        header[!ContentControl.ContentTemplateProperty] = new TemplateBinding(HeaderedContentControl.HeaderTemplateProperty);
        header.SetValue(DockPanel.DockProperty, Dock.Top, BindingPriority.Template);
        // TwoWay lets a click on the header write the new expanded state back to the control. A
        // change made elsewhere to IsExpanded also updates the toggle.
        header[!ToggleButton.IsCheckedProperty] = new TemplateBinding(Expander.IsExpandedProperty) { Mode = BindingMode.TwoWay };
        header[!InputElement.IsEnabledProperty] = new TemplateBinding(InputElement.IsEnabledProperty);
        // If no resource has this key, the header keeps its default ToggleButton theme. The "as"
        // cast yields null when the resource is not a ControlTheme.
        if (TryGetResource("AccordionToggleButtonTheme", null, out var toggleTheme))
        {
            header.SetValue(StyledElement.ThemeProperty, toggleTheme as ControlTheme, BindingPriority.Template);
        }

        var contentBorder = new Border { Name = "ExpanderContent" };
        // This child is added after the docked header, so the DockPanel's default last-child fill
        // gives it the remaining space.
        dockPanel.Children.Add(contentBorder);
        scope.Register("ExpanderContent", contentBorder);
        contentBorder.SetValue(Decorator.PaddingProperty, new Thickness(16, 0, 16, 16), BindingPriority.Template);
        // When the control is collapsed, this border is hidden and takes no layout space.
        contentBorder[!Visual.IsVisibleProperty] = new TemplateBinding(Expander.IsExpandedProperty);

        var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        contentBorder.Child = contentPresenter;
        scope.Register("PART_ContentPresenter", contentPresenter);
        contentPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        contentPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        // Passes the control's foreground to the presenter so that text in the content uses the
        // accordion's colour.
        contentPresenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);

        return rootBorder;
    }
}
