/*
 * Builds a control theme for ScrollViewer with a transparent background and a template whose
 * controls come from Build_293. Each object is pushed onto ctx as the current parent while it is
 * filled in and popped once it is done.
 */
#pragma warning disable CS1591, CS0169, CS0414
namespace Belrirel.AvaloniaTheme;

using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data.Core.Plugins;
using Avalonia.Logging;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Styling;

    public partial class DesignTheme : Styles
    {
        private partial class d {
public static unsafe object Build_292(global::System.IServiceProvider serviceProvider)
{var ctx = CreateContext(serviceProvider); var ctrl = new Avalonia.Styling.ControlTheme();
ctx.PushParent(ctrl);
ctrl.TargetType = typeof(Avalonia.Controls.ScrollViewer);
// Alpha 0 makes this brush fully transparent, so the white channels never show.
ctrl.Add(new Avalonia.Styling.Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Avalonia.Media.Color.FromArgb(0, 255, 255, 255))));
var templateSetter = new Avalonia.Styling.Setter();
ctx.PushParent(templateSetter);
templateSetter.Property = TemplatedControl.TemplateProperty;
var template = new ControlTemplate();
ctx.PushParent(template);
// Hands Build_293 to the factory as a function pointer with ctx, so the template's controls are
// built later rather than here.
template.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<global::System.IServiceProvider, object>)&Build_293, ctx);
ctx.PopParent();
templateSetter.Value = template;
ctx.PopParent();
ctrl.Add(templateSetter);

// Balances the push of ctrl at the start, leaving ctx's parent stack as it was found.
ctx.PopParent();
return ctrl;}
        }
    }
