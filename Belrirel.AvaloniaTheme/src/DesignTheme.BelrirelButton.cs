/*
 * Builds the visual resources for the button theme: two linear gradient brushes and a ControlTheme
 * for BelrirelButton whose setters supply its font, themed brushes, border, rounded corners,
 * alignment defaults and template. The template setter does not build any controls right away; it
 * stores a deferred factory that calls Build_174 each time the template is applied. Build_174
 * produces a single ContentPresenter that draws the background, border and content itself by
 * template-binding to the button's own properties. Each builder first creates a service context
 * from the incoming provider, and Build_173 pushes and pops parents on that context so markup
 * extensions can see which setter and property they are resolving.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Animators;
using Avalonia.Animation.Easings;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using Avalonia.Metadata;
using Avalonia.Platform;
using Avalonia.Rendering;
using Avalonia.Rendering.Composition.Animations;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : global::Avalonia.Styling.Styles
{
    private partial class d
    {
        /// <summary>
        /// Returns a new horizontal gradient brush on each call, so callers never share one brush
        /// instance.
        /// </summary>
        public static object Build_171(global::System.IServiceProvider? provider)
        {
            var context = CreateContext(provider);
            var __root = new global::Avalonia.Media.LinearGradientBrush
            {
                // Relative units map (0,0) and (1,0) onto the painted element's bounds, so the
                // gradient runs from the left edge to the right edge at any size.
                StartPoint = new global::Avalonia.RelativePoint(0,0,global::Avalonia.RelativeUnit.Relative),
                EndPoint = new global::Avalonia.RelativePoint(1,0,global::Avalonia.RelativeUnit.Relative),
            };
            var __parent = __root;
            __parent.GradientStops.Add(new global::Avalonia.Media.GradientStop()
            {
                Offset = 0d,
                Color = global::Avalonia.Media.Color.FromUInt32(4287118997u),
            });
            __parent.GradientStops.Add(new global::Avalonia.Media.GradientStop()
            {
                // The middle stop at 0.51 sits just past the center, and the first and last stops
                // use the same color, so the brush goes from the edge color to the middle color
                // and back.
                Offset = 0.51d,
                Color = global::Avalonia.Media.Color.FromUInt32(4291001552u),
            });
            __parent.GradientStops.Add(new global::Avalonia.Media.GradientStop()
            {
                Offset = 1d,
                Color = global::Avalonia.Media.Color.FromUInt32(4287118997u),
            });
            return __root;
        }
        /// <summary>
        /// Returns a new two-stop brush whose gradient runs vertically.
        /// </summary>
        public static object Build_172(global::System.IServiceProvider? provider)
        {
            var context = CreateContext(provider);
            var __root = new global::Avalonia.Media.LinearGradientBrush
            {
                // Start (0,0) and end (0,1) in relative units make the gradient go from the top
                // edge to the bottom edge.
                StartPoint = new global::Avalonia.RelativePoint(0,0,global::Avalonia.RelativeUnit.Relative),
                EndPoint = new global::Avalonia.RelativePoint(0,1,global::Avalonia.RelativeUnit.Relative),
            };
            var __parent = __root;
            __parent.GradientStops.Add(new global::Avalonia.Media.GradientStop()
            {
                Offset = 0d,
                Color = global::Avalonia.Media.Color.FromUInt32(4284111479u),
            });
            __parent.GradientStops.Add(new global::Avalonia.Media.GradientStop()
            {
                Offset = 1d,
                Color = global::Avalonia.Media.Color.FromUInt32(4281808713u),
            });
            return __root;
        }
        /// <summary>
        /// Marked unsafe because the template setter takes the address of Build_174 as a function
        /// pointer.
        /// </summary>
        public static unsafe object Build_173(global::System.IServiceProvider? provider)
        {
            var context = CreateContext(provider);
            var __root = new global::Avalonia.Styling.ControlTheme();
            var __parent = __root;
            // The theme stays on the context's parent stack until the matching PopParent at the
            // end, so nested setters and markup extensions resolve against it.
            context.PushParent(__parent);
            // Only controls of this exact target type pick up these setters through this theme.
            __parent.TargetType = typeof(global::Belrirel.AvaloniaTheme.BelrirelButton);
            var __parent1 = __parent;
            __parent.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontFamilyProperty,
                Value = GlobalFonts.Montserrat,
            });
            var __parent2 = __parent1;
            var __parent3 = new global::Avalonia.Styling.Setter();
            var __parent4 = __parent3;
            // The setter must be pushed before the dynamic resource is resolved and popped right
            // after, so the extension sees this setter as its parent.
            context.PushParent(__parent4);
            __parent4.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            // ProvideTargetProperty tells the extension which property the value is for; it is
            // reset to null afterwards so the next setter does not inherit a stale target.
            context.ProvideTargetProperty = __parent4.Property;
            // A dynamic resource is looked up by key at runtime, so replacing the resource later
            // changes the button's background without rebuilding the theme.
            __parent4.Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple500").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            __parent2.Add(__parent3);
            var __parent5 = __parent1;
            var __parent6 = new global::Avalonia.Styling.Setter();
            var __parent7 = __parent6;
            context.PushParent(__parent7);
            __parent7.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
            context.ProvideTargetProperty = __parent7.Property;
            // Same push, set-target, resolve, reset and pop sequence as the background setter,
            // here for the foreground brush.
            __parent7.Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple050").ProvideValue(context);
            context.ProvideTargetProperty = null;
            context.PopParent();
            __parent5.Add(__parent6);
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                // A uniform 4-pixel border on every side, drawn by the presenter through its
                // template binding.
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = new global::Avalonia.Thickness(4d, 4d, 4d, 4d),
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                // Every corner gets a radius of 10000, far larger than the button itself, so the
                // corners are as round as the control's size allows.
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty,
                Value = new global::Avalonia.CornerRadius(10000d, 10000d, 10000d, 10000d),
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                // Left alignment keeps the button at its content width instead of stretching
                // across its container.
                Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Left,
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Center,
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                // Content is centered both ways inside the button, and the presenter picks these
                // values up through template bindings.
                Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Center,
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Center,
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                // Setting the focus adorner to null means no default focus rectangle is drawn over
                // the button when it has keyboard focus.
                Property = global::Avalonia.Controls.Control.FocusAdornerProperty,
                Value = null,
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                // A minimum height of 0 lets the button be as short as its content and padding
                // require.
                Property = global::Avalonia.Layout.Layoutable.MinHeightProperty,
                Value = 0d,
            });
            __parent1.Add(new global::Avalonia.Styling.Setter()
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate()
                {
                    // The factory holds the address of Build_174 and the current context, so a
                    // fresh presenter tree is built each time a button applies this template, not
                    // once when the theme is built.
                    Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&Build_174, context),
                },
            });
            // Balances the PushParent on the theme; without it the context's parent stack would be
            // left holding the theme.
            context.PopParent();
            return __root;
        }
        /// <summary>
        /// Builds the whole template tree for one button: a single ContentPresenter, with no
        /// separate Border or background element.
        /// </summary>
        public static object Build_174(global::System.IServiceProvider? provider)
        {
            var context = CreateContext(provider);
            var __parent1 = new global::Avalonia.Controls.Presenters.ContentPresenter();
            context.IntermediateRoot = __parent1;
            ((global::System.ComponentModel.ISupportInitialize)(__parent1)).BeginInit();
            // The name is both set on the control and registered in the template's name scope, so
            // lookups by this name inside the template find this presenter.
            __parent1.Name = "PART_ContentPresenter";
            var __name = __parent1;
            context.AvaloniaNameScope.Register("PART_ContentPresenter", __name);
            var __parent = __parent1;
            {
                // Each template binding forwards one property of the templated button to the
                // presenter, so changes to the button's padding, alignment, brushes, border,
                // content or corner radius show up in the presenter.
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty).ProvideValue());
                // Background, border brush, border thickness and corner radius are bound here
                // because the presenter itself paints the button's fill and outline.
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                // Content and ContentTemplate are forwarded together, so the presenter shows the
                // button's content with the button's chosen template.
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentProperty).ProvideValue());
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentTemplateProperty).ProvideValue());
                __parent.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
            }
            ((global::System.ComponentModel.ISupportInitialize)(__parent1)).EndInit();
            // The presenter is returned as the root of the template tree.
            return __parent1;
        }
    }
}
