/*
 * Builds a Calendar control theme that sets a minimum width, installs a control template, and
 * gives the template's flyout, previous and next buttons a background from a resource. The result
 * is a ControlTheme whose nested styles apply inside the Calendar's template. The template's
 * contents are not built here. They are built later by Build_120, using the same context.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Styling;
namespace Belrirel.AvaloniaControls;
public partial class IxbeToTheme : Styles
{
    partial class bt
    {
        public static unsafe object Build_119(IServiceProvider provideValueTarget)
        {
            // The context created here is shared by every nested object and by the deferred
            // template factory below.
            var context = CreateContext(provideValueTarget);
            var result = new ControlTheme();
            // Each PushParent is matched by a PopParent, so the context's parent stack mirrors the
            // object being filled while its values are provided.
            context.PushParent(result);
            result.TargetType = typeof(Calendar);
            result.Setters.Add(new Setter
            {
                Property = Layoutable.MinWidthProperty,
                Value = 315d,
            });
            {
                var setter = new Setter();
                context.PushParent(setter);
                setter.Property = TemplatedControl.TemplateProperty;
                {
                    var templateresult = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
                    context.PushParent(templateresult);
                    // Passes a function pointer to Build_120 so the template tree is created only
                    // when the template is applied, not when the theme loads.
                    templateresult.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_120, context);
                    context.PopParent();
                    setter.Value = templateresult;
                }
                context.PopParent();
                result.Setters.Add(setter);
            }
            // Is<Button> also matches types derived from Button, while the OfType<Button>
            // selectors below match only Button itself.
            result.Children.Add(new Style(selector => selector.Nesting()
                .Template().Is<Button>().Name("PART_FlyoutButton"))
            {
                Setters =
                {
                    new Setter
                    {
                        // A dynamic resource looks up the "ButtonBackground" key when the style is
                        // applied and follows later changes to that resource.
                        Property = TemplatedControl.BackgroundProperty,
                        Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ButtonBackground")
                                .ProvideValue(context),
                    },
                }
            });
            result.Children.Add(new Style(selector => selector.Nesting()
                .Template().OfType<Button>().Name("PART_PreviousButton"))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = TemplatedControl.BackgroundProperty,
                        Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ButtonBackground")
                                .ProvideValue(context),
                    },
                }
            });
            result.Children.Add(new Style(selector => selector.Nesting()
                .Template().OfType<Button>().Name("PART_NextButton"))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = TemplatedControl.BackgroundProperty,
                        Value = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ButtonBackground")
                                .ProvideValue(context),
                    },
                }
            });
            // Pops the ControlTheme pushed at the start, leaving the context's parent stack as it
            // was on entry.
            context.PopParent();
            return result;
        }
    }
}
