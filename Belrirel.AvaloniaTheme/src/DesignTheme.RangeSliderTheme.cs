/*
 * Builds the Avalonia control theme for RangeSlider in code: base setters, a template produced by
 * Build_11, two size variants, and pointer, pressed, focus and disabled state styles. Build_10 is
 * the entry point. CreateSizeStyle, CreateResourceStyle and CreateResourceSetter are helpers that
 * return styles and setters for it to add. Every colour is a dynamic resource binding resolved
 * through the service-provider context, so the context from CreateContext must exist before any
 * resource setter is created.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Controls.Templates;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class d
        {
            /// <summary>
            /// Returns the finished ControlTheme typed as object, with nested styles added in
            /// source order and the disabled block added last.
            /// </summary>
            public static object Build_10(IServiceProvider serviceProvider)
            {
                // This context is passed to every resource setter below, because
                // DynamicResourceExtension.ProvideValue needs it to build each binding.
                var context = CreateContext(serviceProvider);
                var theme = new ControlTheme();
                theme.TargetType = typeof(RangeSlider);

                theme.Add(CreateResourceSetter(context, TemplatedControl.BackgroundProperty, "BrushGreyscale600"));
                theme.Add(CreateResourceSetter(context, TemplatedControl.ForegroundProperty, "BrushPurple500"));
                theme.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Hand) });
                // Clearing the focus adorner removes the default focus rectangle; keyboard focus
                // is instead shown by the thumb halo style added further down.
                theme.Add(new Setter { Property = Control.FocusAdornerProperty, Value = null });
                theme.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Center });

                // The template is built per control instance by Build_11, which receives the
                // template name scope, and its result is cast to Control as the template delegate
                // requires.
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<RangeSlider>((_, scope) => (Control)Build_11(scope))));

                // With class "s" the SliderContainer grid gets a minimum height of 24, each thumb
                // is 12 by 12 and each track button is 4 high; "l" gives 32, 20 by 20 and 6. A
                // slider with neither class keeps the template's own sizes.
                theme.Add(CreateSizeStyle("s", 24d, 12d, 4d));
                theme.Add(CreateSizeStyle("l", 32d, 20d, 6d));

                // Hover recolours only the foreground track button and the thumbs; the background
                // track button keeps its colour.
                theme.Add(CreateResourceStyle(context,
                    Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(RepeatButton)), "PART_ForegroundButton"),
                    TemplatedControl.BackgroundProperty, "BrushPurple400"));
                theme.Add(CreateResourceStyle(context,
                    Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(Thumb)),
                    TemplatedControl.BackgroundProperty, "BrushPurple400"));
                theme.Add(CreateResourceStyle(context,
                    Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(RepeatButton)), "PART_ForegroundButton"),
                    TemplatedControl.BackgroundProperty, "BrushPurple600"));
                theme.Add(CreateResourceStyle(context,
                    Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(Thumb)),
                    TemplatedControl.BackgroundProperty, "BrushPurple600"));
                // The focus-visible style changes only the SliderHalo ring brush on the thumbs,
                // not their background.
                theme.Add(CreateResourceStyle(context,
                    Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":focus-visible")), typeof(Thumb)),
                    SliderHalo.RingBrushProperty, "BrushGreyscale400"));

                // The disabled style sets the cursor back to Arrow in place of the theme's Hand,
                // and greys both track buttons and the thumbs.
                var disabled = new Style();
                disabled.Selector = Selectors.Class(Selectors.Nesting(null), ":disabled");
                disabled.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Arrow) });
                disabled.Add(CreateResourceStyle(context,
                    Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(RepeatButton)), "PART_BackgroundButton"),
                    TemplatedControl.BackgroundProperty, "BrushGreyscale800"));
                disabled.Add(CreateResourceStyle(context,
                    Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(RepeatButton)), "PART_ForegroundButton"),
                    TemplatedControl.BackgroundProperty, "BrushGreyscale700"));
                disabled.Add(CreateResourceStyle(context,
                    Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Thumb)),
                    TemplatedControl.BackgroundProperty, "BrushGreyscale700"));
                theme.Add(disabled);

                return theme;
            }

            /// <summary>
            /// sizeClass is passed to Selectors.Class as given. The thumb and track selectors match
            /// by type alone, so every Thumb gets both sizes and every RepeatButton in the
            /// template, foreground and background alike, gets the same height.
            /// </summary>
            private static Style CreateSizeStyle(string sizeClass, double minHeight, double thumbSize, double trackHeight)
            {
                var sizeStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), sizeClass) };

                // The minimum height applies only to a Grid named SliderContainer inside the
                // template.
                var container = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Grid)), "SliderContainer") };
                container.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = minHeight });
                sizeStyle.Add(container);

                var thumb = new Style { Selector = Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Thumb)) };
                thumb.Add(new Setter { Property = Layoutable.WidthProperty, Value = thumbSize });
                thumb.Add(new Setter { Property = Layoutable.HeightProperty, Value = thumbSize });
                sizeStyle.Add(thumb);

                var track = new Style { Selector = Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(RepeatButton)) };
                track.Add(new Setter { Property = Layoutable.HeightProperty, Value = trackHeight });
                sizeStyle.Add(track);

                return sizeStyle;
            }

            /// <summary>
            /// Wraps a single resource-backed setter in a style with the given selector, so each
            /// state rule above can be written as one call.
            /// </summary>
            private static Style CreateResourceStyle(IServiceProvider context, Selector selector, AvaloniaProperty property, string resourceKey)
            {
                var style = new Style();
                style.Selector = selector;
                style.Add(CreateResourceSetter(context, property, resourceKey));
                return style;
            }

            /// <summary>
            /// The setter holds a dynamic resource binding rather than a fixed brush, so the value
            /// follows the resource looked up under resourceKey.
            /// </summary>
            private static Setter CreateResourceSetter(IServiceProvider context, AvaloniaProperty property, string resourceKey)
            {
                var setter = new Setter();
                setter.Property = property;
                var resource = new DynamicResourceExtension((object)resourceKey);
                var binding = resource.ProvideValue((IServiceProvider)context);
                setter.Value = binding;
                return setter;
            }
        }
    }
}
