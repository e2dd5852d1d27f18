/*
 * Builds the brushes and control themes that the theme's resource dictionary hands out, each
 * factory receiving the service provider used for resource lookups. The solid and gradient
 * factories come in pairs: every gradient from Build_89 on starts at exactly the color of the
 * solid brush built just before it, so changing one color means changing both. Build_100 and
 * Build_101 turn Color resources into brushes when they are built. The two ControlTheme factories
 * take SurfaceBrush as a dynamic resource and point their Template setter at a separate method
 * that builds the template.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        private partial class ResourceFactories
        {
            public static object Build_87(IServiceProvider param)
            {
                // The stops at offsets 0 and 1 span the whole brush. No start or end point is set,
                // so the brush's default direction applies.
                var brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(4282926919u) });
                brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(4279702807u) });
                return brush;
            }

            /// <summary>
            /// This color must stay equal to the first stop of Build_89, which repeats it.
            /// </summary>
            public static object Build_88(IServiceProvider param)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(4288429884u) };
            }

            public static object Build_89(IServiceProvider param)
            {
                var brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(4288429884u) });
                brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(4284679938u) });
                return brush;
            }

            public static object Build_90(IServiceProvider param)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(4293070601u) };
            }

            public static object Build_91(IServiceProvider param)
            {
                var brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(4293070601u) });
                brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(4286384133u) });
                return brush;
            }

            public static object Build_92(IServiceProvider param)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(4283597646u) };
            }

            public static object Build_93(IServiceProvider param)
            {
                var brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(4283597646u) });
                brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(4279122444u) });
                return brush;
            }

            public static object Build_94(IServiceProvider param)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(4284022663u) };
            }

            public static object Build_95(IServiceProvider param)
            {
                var brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(4284022663u) });
                brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(4280453952u) });
                return brush;
            }

            public static object Build_96(IServiceProvider param)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(4283594885u) };
            }

            public static object Build_97(IServiceProvider param)
            {
                var brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(4283594885u) });
                brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(4279185469u) });
                return brush;
            }

            public static object Build_98(IServiceProvider param)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(4284012543u) };
            }

            public static object Build_99(IServiceProvider param)
            {
                var brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(4284012543u) });
                brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(4278219928u) });
                return brush;
            }

            public static object Build_100(IServiceProvider param)
            {
                // The brush is created first, so a brush is returned even when the lookup fails.
                var brush = new SolidColorBrush();
                // The static resource is resolved once, when this brush is created. If the result
                // is not a Color, for example when the key names a brush, the pattern match skips
                // the assignment and the brush keeps its default color.
                if (new StaticResourceExtension("ActionColor").ProvideValue(param) is Color color)
                {
                    brush.Color = color;
                }
                return brush;
            }

            public static object Build_101(IServiceProvider param)
            {
                var brush = new SolidColorBrush();
                // Same lookup rule as Build_100, using the ActivePlayer key.
                if (new StaticResourceExtension("ActivePlayer").ProvideValue(param) is Color color)
                {
                    brush.Color = color;
                }
                return brush;
            }

            public static object Build_102(IServiceProvider param)
            {
                var theme = new ControlTheme(typeof(PageHeader));
                // A dynamic resource lets the background follow later changes to SurfaceBrush,
                // such as a theme switch. A static lookup would freeze the brush found at build
                // time.
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("SurfaceBrush").ProvideValue(param)));
                // As a theme setter, this minimum height yields to a MinHeight set locally on the
                // control.
                theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 40d));
                // FuncControlTemplate calls Build_103 each time the template is applied, so every
                // PageHeader gets its own visual tree.
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(Build_103)));
                return theme;
            }

            /// <summary>
            /// The result is Border → DockPanel → (back button, header content presenter). The
            /// owner's template properties are forwarded into this tree through template bindings.
            /// </summary>
            public static Control Build_103(TemplatedControl owner, INameScope scope)
            {
                var border = new Border();
                // The padding resource is searched from the owner outward, once, when the template
                // is built. If the key is missing or the value is not a Thickness, the border
                // keeps its default zero padding.
                if (owner.TryFindResource("PageHeaderPadding", out var padding) && padding is Thickness thickness)
                {
                    // Template priority lets a local value set on this part win over the template
                    // value.
                    border.SetValue(Decorator.PaddingProperty, thickness, BindingPriority.Template);
                }
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                // The shadow comes from PageHeader's own TitleShadow property, not from a general
                // box-shadow property on the control.
                border.Bind(Border.BoxShadowProperty, new TemplateBinding(PageHeader.TitleShadowProperty).ProvideValue());
                // Clipping is turned off so the bound shadow can be drawn outside the border's
                // bounds.
                border.SetValue(Visual.ClipToBoundsProperty, false, BindingPriority.Template);

                var dock = new DockPanel();
                border.Child = dock;

                var backButton = new BackButton();
                // The button must be added before the presenter. DockPanel stretches its last
                // child over the remaining space, so reversing the order would make the button
                // fill the header.
                dock.Children.Add(backButton);
                backButton.SetValue(Layoutable.MarginProperty, new Thickness(0d, 6d, 0d, 7d), BindingPriority.Template);
                backButton.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
                backButton.Classes.Add("m");
                // The button's command is bound to the owner's LeftButtonCommand. Clicking it
                // therefore runs whatever command the page supplies.
                backButton.Bind(Button.CommandProperty, new TemplateBinding(PageHeader.LeftButtonCommandProperty).ProvideValue());
                backButton.SetValue(DockPanel.DockProperty, Dock.Left, BindingPriority.Template);
                // When HasLeftButton is false the button is hidden and takes no layout space, so
                // the content presenter widens to the left edge.
                backButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(PageHeader.HasLeftButtonProperty).ProvideValue());

                var headerContent = new ContentPresenter();
                dock.Children.Add(headerContent);
                headerContent.Name = "PART_HeaderContent";
                // Registering the name in the template scope lets the control look up
                // PART_HeaderContent by name. The string must match in both calls and in any code
                // that finds the part.
                scope.Register("PART_HeaderContent", headerContent);
                // Clipping here keeps oversized header content inside its docked area, while the
                // outer border stays unclipped for its shadow.
                headerContent.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
                headerContent.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());

                return border;
            }

            public static object Build_104(IServiceProvider param)
            {
                var theme = new ControlTheme(typeof(ScrollableContentPage));
                // The sticky header background uses the same dynamic SurfaceBrush as PageHeader's
                // background, so the two stay in step when the resource changes.
                theme.Setters.Add(new Setter(ScrollableContentPage.StickyHeaderBackgroundProperty, new DynamicResourceExtension("SurfaceBrush").ProvideValue(param)));
                // As in the PageHeader theme, the template is built per control instance, here by
                // Build_105.
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(Build_105)));
                return theme;
            }
        }
    }
}
