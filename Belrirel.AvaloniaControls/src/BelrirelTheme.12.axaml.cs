/*
 * Builds the control themes that BelrirelTheme supplies for BusyIndicator, Spinner and
 * SegmentedButton, plus a standalone SvgImage. Each Build method makes its own context from the
 * service provider it receives. It brackets every object it fills in with a matching PushParent
 * and PopParent, so resource lookups made while that object is being filled can see the objects
 * around it, and it returns the finished root object. Control templates are not built when the
 * theme is built: the three theme builders store a pointer to another Build method that creates
 * the template's visual tree each time the template is applied. Most colours and brushes come from
 * resource keys through dynamic resources, so they follow resource changes at run time.
 */
namespace Belrirel.AvaloniaControls {
    using Avalonia;
    using Avalonia.Animation;
    using Avalonia.Controls;
    using Avalonia.Controls.Shapes;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Media;
    using Avalonia.Media.Immutable;
    using Avalonia.Styling;
    using Avalonia.Svg.Skia;
    using CompiledAvaloniaXaml;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    
    public partial class BelrirelTheme : Avalonia.Styling.Styles {
        
        /// <summary>
        /// A holder for static builder methods with no fields of its own; everything the methods
        /// share travels through the context each one creates from its service provider.
        /// </summary>
        private class XamlClosure_17 {
            
            /// <summary>
            /// Builds the BusyIndicator theme in this order: a default of IsBusy true, the
            /// template, the small and large size rules for the arc, and the spinning rule that
            /// applies while busy. The template's arc is 20 by 20 with stroke 3; the small class
            /// turns it into 14 by 14 with stroke 2 and the large class into 32 by 32 with stroke
            /// 5. Every PushParent here is matched by a PopParent before the return.
            /// </summary>
            public static unsafe object Build_132(global::System.IServiceProvider param) {
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context = Belrirel.AvaloniaControls.BelrirelTheme.CreateContext(param);
                Avalonia.Styling.ControlTheme @__object = new Avalonia.Styling.ControlTheme();
                Avalonia.Styling.ControlTheme node = @__object;
                context.PushParent(node);
                // A control theme is matched against this type, and the nested selectors below
                // resolve against the control the theme is applied to.
                node.TargetType = typeof(global::Belrirel.AvaloniaControls.BusyIndicator);
                // Defaults IsBusy to true, so an indicator that never sets it matches the spinning
                // rule further down as soon as the theme applies.
                Avalonia.Styling.ControlTheme dependencyObject = node;
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Belrirel.AvaloniaControls.BusyIndicator.IsBusyProperty,
                            Value = true,
                        });
                Avalonia.Styling.ControlTheme dependencyObject1 = dependencyObject;
                Avalonia.Styling.Setter @__object1 = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter node1 = @__object1;
                context.PushParent(node1);
                node1.Property = Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                Avalonia.Styling.Setter dependencyObject2 = node1;
                Avalonia.Markup.Xaml.Templates.ControlTemplate @__object2 = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
                Avalonia.Markup.Xaml.Templates.ControlTemplate node2 = @__object2;
                context.PushParent(node2);
                node2.TargetType = typeof(global::Belrirel.AvaloniaControls.BusyIndicator);
                // Content holds a factory rather than a built tree: Build_133 runs with this
                // context each time a BusyIndicator takes the template, so every instance gets its
                // own Arc. Taking the address of Build_133 as a function pointer is why this
                // method is marked unsafe.
                node2.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&Build_133), context);
                // Pops the template first and the Template setter second, the reverse of the order
                // they were pushed, which keeps the parent stack matching the nesting of the
                // objects.
                context.PopParent();
                node1.Value = node2;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)dependencyObject1).Add(node1);
                Avalonia.Styling.ControlTheme dependencyObject3 = dependencyObject;
                // Matches the Arc named PART_Arc inside the template of an indicator that carries
                // the small class. It matches only while the template's arc keeps that name and
                // stays an Arc; renaming either makes this rule and the large rule below silently
                // stop applying.
                Avalonia.Styling.Style @__object3 = new Avalonia.Styling.Style() {
                            Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(((Avalonia.Styling.Selector)(null))), "small")), typeof(Avalonia.Controls.Shapes.Arc)), "PART_Arc"),
                        };
                Avalonia.Styling.Style style = @__object3;
                ((Avalonia.Styling.StyleBase)style).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.WidthProperty,
                            Value = ((double)(14)),
                        });
                ((Avalonia.Styling.StyleBase)style).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.HeightProperty,
                            Value = ((double)(14)),
                        });
                ((Avalonia.Styling.StyleBase)style).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Controls.Shapes.Shape.StrokeThicknessProperty,
                            Value = ((double)(2)),
                        });
                ((Avalonia.Styling.StyleBase)dependencyObject3).Add(@__object3);
                Avalonia.Styling.ControlTheme dependencyObject4 = dependencyObject;
                // Same shape as the small rule; only the class name and the three values differ.
                Avalonia.Styling.Style style1 = new Avalonia.Styling.Style() {
                            Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(((Avalonia.Styling.Selector)(null))), "large")), typeof(Avalonia.Controls.Shapes.Arc)), "PART_Arc"),
                        };
                ((Avalonia.Styling.StyleBase)style1).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.WidthProperty,
                            Value = ((double)(32)),
                        });
                ((Avalonia.Styling.StyleBase)style1).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.HeightProperty,
                            Value = ((double)(32)),
                        });
                ((Avalonia.Styling.StyleBase)style1).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Controls.Shapes.Shape.StrokeThicknessProperty,
                            Value = ((double)(5)),
                        });
                ((Avalonia.Styling.StyleBase)dependencyObject4).Add(style1);
                Avalonia.Styling.ControlTheme dependencyObject5 = dependencyObject;
                // Matches the template's arc only while the indicator's IsBusy equals true. When
                // IsBusy turns false the style stops matching and its animation is no longer
                // applied.
                Avalonia.Styling.Style style2 = new Avalonia.Styling.Style() {
                            Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.PropertyEquals(Avalonia.Styling.Selectors.Nesting(((Avalonia.Styling.Selector)(null))), Belrirel.AvaloniaControls.BusyIndicator.IsBusyProperty, true)), typeof(Avalonia.Controls.Shapes.Arc)), "PART_Arc"),
                        };
                System.Collections.Generic.IList<Avalonia.Animation.IAnimation> iList = ((Avalonia.Styling.StyleBase)style2).Animations;
                // 6,000,000 ticks of 100 ns each make 0.6 s, so the arc completes one full turn
                // every 0.6 s and repeats with no end.
                Avalonia.Animation.Animation animation = new Avalonia.Animation.Animation() {
                            IterationCount = Avalonia.Animation.IterationCount.Parse("Infinite"),
                            Duration = System.TimeSpan.FromTicks(6000000L),
                        };
                // The two keyframes run the rotation angle from 0 at the start of each iteration
                // to 360 at the end; since 360 and 0 point the same way, the jump back to 0 when
                // an iteration restarts does not show.
                animation.Children.Add(new Avalonia.Animation.KeyFrame() {
                                Cue = Avalonia.Animation.Cue.Parse("0%", System.Globalization.CultureInfo.InvariantCulture),
                                Setters = {
                                    new Avalonia.Styling.Setter() {
                                        Property = Avalonia.Media.RotateTransform.AngleProperty,
                                        Value = ((double)(0)),
                                    },
                                },
                            });
                animation.Children.Add(new Avalonia.Animation.KeyFrame() {
                                Cue = Avalonia.Animation.Cue.Parse("100%", System.Globalization.CultureInfo.InvariantCulture),
                                Setters = {
                                    new Avalonia.Styling.Setter() {
                                        Property = Avalonia.Media.RotateTransform.AngleProperty,
                                        Value = ((double)(360)),
                                    },
                                },
                            });
                // Adding the animation to the style's Animations ties it to the style, so it runs
                // while the IsBusy selector matches.
                iList.Add(animation);
                ((Avalonia.Styling.StyleBase)dependencyObject5).Add(style2);
                // Pops the theme pushed at the start; @__object and node are the same
                // ControlTheme.
                context.PopParent();
                return @__object;
            }
            
            /// <summary>
            /// Builds the template tree for one BusyIndicator: a single Arc named PART_Arc that
            /// starts at angle 0 and sweeps 300 degrees, leaving a 60 degree gap that makes the
            /// rotation visible. Width, Height and StrokeThickness set here are the defaults that
            /// the small and large rules replace.
            /// </summary>
            public static object Build_133(global::System.IServiceProvider param) {
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context = Belrirel.AvaloniaControls.BelrirelTheme.CreateContext(param);
                context.IntermediateRoot = new Avalonia.Controls.Shapes.Arc();
                object @__intermediate1 = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(@__intermediate1)).BeginInit();
                Avalonia.Controls.Shapes.Arc node = ((Avalonia.Controls.Shapes.Arc)(@__intermediate1));
                context.PushParent(node);
                object @__intermediateRoot = @__intermediate1;
                Avalonia.Controls.Shapes.Arc arc = node;
                arc.Name = "PART_Arc";
                object temp1 = (node);
                // Registers the arc under PART_Arc in the template's name scope, so a lookup by
                // that name within this instance's template finds it.
                context.AvaloniaNameScope.Register(@"PART_Arc",temp1);
                arc.SetValue(Avalonia.Layout.Layoutable.WidthProperty, ((double)(20)), ((Avalonia.Data.BindingPriority)(2)));
                arc.SetValue(Avalonia.Layout.Layoutable.HeightProperty, ((double)(20)), ((Avalonia.Data.BindingPriority)(2)));
                // Binds the arc's IsVisible to the IsVisible of the control that owns the
                // template, so hiding the indicator hides the arc.
                Avalonia.AvaloniaObjectExtensions.Bind(arc, Avalonia.Visual.IsVisibleProperty, new Avalonia.Data.TemplateBinding(Avalonia.Visual.IsVisibleProperty).ProvideValue());
                arc.SetValue(Avalonia.Controls.Shapes.Arc.StartAngleProperty, ((double)(0)), ((Avalonia.Data.BindingPriority)(2)));
                Avalonia.Controls.Shapes.Arc dependencyObject = arc;
                Avalonia.StyledProperty<global::Avalonia.Media.IBrush> p1 = Avalonia.Controls.Shapes.Shape.StrokeProperty;
                // A dynamic resource lets the arc colour follow a theme change while it runs. If
                // the BelrirelBusyBrush key is missing, the stroke stays unset and the arc draws
                // nothing.
                Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BelrirelBusyBrush");
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context1 = context;
                // The resource extension reads the property it targets from the context while
                // providing its value. The target is cleared right after so a later extension
                // cannot pick up a stale property.
                context.ProvideTargetProperty = Avalonia.Controls.Shapes.Shape.StrokeProperty;
                Avalonia.Data.IBinding p2 = dynamicResourceExtension.ProvideValue(context1);
                context.ProvideTargetProperty = null;
                // Binds Stroke to the dynamic resource rather than setting a fixed brush, so
                // changing BelrirelBusyBrush recolours every arc already on screen.
                Avalonia.AvaloniaObjectExtensions.Bind(dependencyObject, p1, p2);
                arc.SetValue(Avalonia.Controls.Shapes.Shape.StrokeJoinProperty, (global::Avalonia.Media.PenLineJoin.Round), ((Avalonia.Data.BindingPriority)(2)));
                // Round caps at both ends of the 300 degree sweep give the gap soft edges.
                arc.SetValue(Avalonia.Controls.Shapes.Shape.StrokeLineCapProperty, (global::Avalonia.Media.PenLineCap.Round), ((Avalonia.Data.BindingPriority)(2)));
                arc.SetValue(Avalonia.Controls.Shapes.Shape.StrokeThicknessProperty, ((double)(3)), ((Avalonia.Data.BindingPriority)(2)));
                // With StartAngle 0 and SweepAngle 300, the stroke covers 0 to 300 degrees and
                // leaves 300 to 360 open.
                arc.SetValue(Avalonia.Controls.Shapes.Arc.SweepAngleProperty, ((double)(300)), ((Avalonia.Data.BindingPriority)(2)));
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(@__intermediate1)).EndInit();
                return @__intermediate1;
            }
            
            /// <summary>
            /// Builds an SvgImage whose source is the spinner.svg asset path. The context is handed
            /// to the type converter, so the converter gets the context it needs to resolve the
            /// path. Only the image object is pushed as parent, and it is popped before the return.
            /// </summary>
            public static object Build_134(global::System.IServiceProvider param) {
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context = Belrirel.AvaloniaControls.BelrirelTheme.CreateContext(param);
                Avalonia.Svg.Skia.SvgImage node = new Avalonia.Svg.Skia.SvgImage();
                Avalonia.Svg.Skia.SvgImage svgImage = node;
                context.PushParent(node);
                svgImage.Source = ((Avalonia.Svg.Skia.SvgSource)(new global::Avalonia.Svg.Skia.SvgSourceTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "/Assets/Icons/spinner.svg")));
                context.PopParent();
                return node;
            }
            
            /// <summary>
            /// Builds the Spinner theme: it centres the control on both axes and sets a template
            /// whose tree comes from Build_136. Unlike the BusyIndicator template, this
            /// ControlTemplate is given no TargetType.
            /// </summary>
            public static unsafe object Build_135(global::System.IServiceProvider param) {
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context = Belrirel.AvaloniaControls.BelrirelTheme.CreateContext(param);
                Avalonia.Styling.ControlTheme @__object = new Avalonia.Styling.ControlTheme();
                Avalonia.Styling.ControlTheme node = @__object;
                context.PushParent(node);
                node.TargetType = typeof(global::Belrirel.AvaloniaControls.Spinner);
                Avalonia.Styling.ControlTheme dependencyObject = node;
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,
                            Value = (global::Avalonia.Layout.HorizontalAlignment.Center),
                        });
                Avalonia.Styling.ControlTheme dependencyObject1 = dependencyObject;
                ((Avalonia.Styling.StyleBase)dependencyObject).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                            Value = (global::Avalonia.Layout.VerticalAlignment.Center),
                        });
                Avalonia.Styling.ControlTheme dependencyObject2 = dependencyObject;
                Avalonia.Styling.Setter @__object1 = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter node1 = @__object1;
                context.PushParent(node1);
                node1.Property = Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                Avalonia.Styling.Setter dependencyObject3 = node1;
                Avalonia.Markup.Xaml.Templates.ControlTemplate @__object2 = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
                Avalonia.Markup.Xaml.Templates.ControlTemplate node2 = @__object2;
                context.PushParent(node2);
                // As with the other templates, Build_136 runs with this context each time a
                // Spinner takes the template, giving each instance its own Image.
                node2.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&Build_136), context);
                context.PopParent();
                node1.Value = node2;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)dependencyObject2).Add(node1);
                context.PopParent();
                return node;
            }
            
            /// <summary>
            /// Builds the template tree for one Spinner: a single Image named PART_Child whose
            /// Source is the resource stored under SpinnerSvg.
            /// </summary>
            public static object Build_136(global::System.IServiceProvider param) {
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context = Belrirel.AvaloniaControls.BelrirelTheme.CreateContext(param);
                context.IntermediateRoot = new Avalonia.Controls.Image();
                object @__intermediate1 = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(@__intermediate1)).BeginInit();
                Avalonia.Controls.Image node = ((Avalonia.Controls.Image)(@__intermediate1));
                context.PushParent(node);
                object @__intermediateRoot = @__intermediate1;
                Avalonia.Controls.Image image = node;
                image.Name = "PART_Child";
                object temp1 = (node);
                // Registers the image under PART_Child in this template instance's name scope.
                context.AvaloniaNameScope.Register(@"PART_Child",temp1);
                Avalonia.Data.BindingPriority property1 = ((Avalonia.Data.BindingPriority)(2));
                // A static resource is looked up once, here, while the template is being built. A
                // later replacement of the SpinnerSvg resource does not reach images that already
                // exist, only those built after it.
                Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension staticResourceExtension = new Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SpinnerSvg");
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context1 = context;
                context.ProvideTargetProperty = Avalonia.Controls.Image.SourceProperty;
                object property2 = staticResourceExtension.ProvideValue(context1);
                context.ProvideTargetProperty = null;
                // The source is set at the same binding priority that the other template values in
                // this document use.
                image.SetValue(Avalonia.Controls.Image.SourceProperty, property2, property1);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(@__intermediate1)).EndInit();
                return @__intermediate1;
            }
            
            /// <summary>
            /// Builds the SegmentedButton theme. It sets the background, a dynamic border brush, a
            /// border 1 thick with corner radius 100 on every corner, padding 2, left and centre
            /// alignment, a diagonal two-colour HighlightBrush and an AnimationDuration of 0.25. It
            /// then sets the template from Build_138, a hover rule for the main border and half
            /// opacity when disabled.
            /// </summary>
            public static unsafe object Build_137(global::System.IServiceProvider param) {
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context = Belrirel.AvaloniaControls.BelrirelTheme.CreateContext(param);
                Avalonia.Styling.ControlTheme @__object = new Avalonia.Styling.ControlTheme();
                Avalonia.Styling.ControlTheme node = @__object;
                context.PushParent(node);
                node.TargetType = typeof(global::Belrirel.AvaloniaControls.SegmentedButton);
                Avalonia.Styling.ControlTheme dependencyObject = node;
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                            Value = new Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215),
                        });
                Avalonia.Styling.ControlTheme dependencyObject1 = dependencyObject;
                Avalonia.Styling.Setter @__object1 = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter node1 = @__object1;
                context.PushParent(node1);
                node1.Property = Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
                Avalonia.Styling.Setter dependencyObject2 = node1;
                // The setter's value is a binding rather than a brush, so each styled button's
                // border follows later changes to OutlineVariantBrush.
                Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("OutlineVariantBrush");
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context1 = context;
                context.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bda();
                Avalonia.Data.IBinding p2 = dynamicResourceExtension.ProvideValue(context1);
                context.ProvideTargetProperty = null;
                node1.Value = p2;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)dependencyObject1).Add(node1);
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                            Value = new Avalonia.Thickness(1, 1, 1, 1),
                        });
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty,
                            Value = new Avalonia.CornerRadius(100, 100, 100, 100),
                        });
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                            Value = new Avalonia.Thickness(2, 2, 2, 2),
                        });
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,
                            Value = (global::Avalonia.Layout.HorizontalAlignment.Left),
                        });
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                            Value = (global::Avalonia.Layout.VerticalAlignment.Center),
                        });
                Avalonia.Styling.ControlTheme dependencyObject3 = dependencyObject;
                Avalonia.Styling.Setter @__object2 = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter node2 = @__object2;
                context.PushParent(node2);
                // HighlightBrush is a gradient built in full here: the start and end points first,
                // then one stop at offset 0 and one at offset 1.
                node2.Property = global::Belrirel.AvaloniaControls.SegmentedButton.HighlightBrushProperty;
                Avalonia.Styling.Setter style = node2;
                Avalonia.Styling.Setter dependencyObject4 = node2;
                Avalonia.Media.LinearGradientBrush linearGradientBrush = new Avalonia.Media.LinearGradientBrush();
                Avalonia.Media.LinearGradientBrush linearGradientBrush1 = linearGradientBrush;
                context.PushParent(linearGradientBrush1);
                // Relative units measure the points against the painted element's own bounds. On
                // an element 100 wide and 40 high, the gradient runs from the top-left corner
                // (0,0) to the bottom-right corner (100,40).
                linearGradientBrush1.StartPoint = new Avalonia.RelativePoint(0, 0, (global::Avalonia.RelativeUnit.Relative));
                linearGradientBrush1.EndPoint = new Avalonia.RelativePoint(1, 1, (global::Avalonia.RelativeUnit.Relative));
                Avalonia.Media.LinearGradientBrush linearGradientBrush2 = linearGradientBrush1;
                Avalonia.Media.GradientStops gradientStop = linearGradientBrush1.GradientStops;
                Avalonia.Media.GradientStop gradientStop1 = new Avalonia.Media.GradientStop();
                Avalonia.Media.GradientStop node3 = gradientStop1;
                context.PushParent(node3);
                node3.Offset = 0;
                Avalonia.Media.GradientStop avaloniaObject1 = node3;
                Avalonia.StyledProperty<global::Avalonia.Media.Color> p2 = global::Avalonia.Media.GradientStop.ColorProperty;
                // The colour at offset 0 follows the PrimaryColor resource, and the stop at offset
                // 1 below follows SecondaryColor, so a theme change recolours the gradient without
                // rebuilding it.
                Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension1 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PrimaryColor");
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context2 = context;
                context.ProvideTargetProperty = global::Avalonia.Media.GradientStop.ColorProperty;
                Avalonia.Data.IBinding p3 = dynamicResourceExtension1.ProvideValue(context2);
                context.ProvideTargetProperty = null;
                // Binding, rather than setting, the stop colour keeps the link to the dynamic
                // resource.
                Avalonia.AvaloniaObjectExtensions.Bind(avaloniaObject1, p2, p3);
                context.PopParent();
                // Each stop is popped before it is added to the brush, so the parent stack holds
                // only the brush while the next stop is made.
                gradientStop.Add(gradientStop1);
                Avalonia.Media.GradientStops gradientStop2 = linearGradientBrush2.GradientStops;
                Avalonia.Media.GradientStop gradientStop3 = new Avalonia.Media.GradientStop();
                Avalonia.Media.GradientStop node4 = gradientStop3;
                context.PushParent(node4);
                node4.Offset = 1;
                Avalonia.Media.GradientStop avaloniaObject2 = node4;
                Avalonia.StyledProperty<global::Avalonia.Media.Color> p4 = global::Avalonia.Media.GradientStop.ColorProperty;
                Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension2 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("SecondaryColor");
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context3 = context;
                context.ProvideTargetProperty = global::Avalonia.Media.GradientStop.ColorProperty;
                Avalonia.Data.IBinding p5 = dynamicResourceExtension2.ProvideValue(context3);
                context.ProvideTargetProperty = null;
                Avalonia.AvaloniaObjectExtensions.Bind(avaloniaObject2, p4, p5);
                context.PopParent();
                // The second stop goes in after the first, so the stop list runs from offset 0 to
                // offset 1.
                gradientStop2.Add(gradientStop3);
                context.PopParent();
                // The brush is stored as the setter's value only after both stops are in place.
                style.Value = linearGradientBrush2;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)dependencyObject3).Add(node2);
                ((Avalonia.Styling.StyleBase)node).Add(new Avalonia.Styling.Setter() {
                            Property = global::Belrirel.AvaloniaControls.SegmentedButton.AnimationDurationProperty,
                            Value = ((double)(0.25)),
                        });
                Avalonia.Styling.ControlTheme dependencyObject5 = dependencyObject;
                Avalonia.Styling.Setter @__object3 = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter node5 = @__object3;
                context.PushParent(node5);
                node5.Property = Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                Avalonia.Styling.Setter dependencyObject6 = node5;
                Avalonia.Markup.Xaml.Templates.ControlTemplate @__object4 = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
                Avalonia.Markup.Xaml.Templates.ControlTemplate node6 = @__object4;
                context.PushParent(node6);
                // Build_138 runs with this context each time a SegmentedButton takes the template,
                // giving each instance its own tree.
                node6.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&Build_138), context);
                context.PopParent();
                node5.Value = node6;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)dependencyObject5).Add(node5);
                Avalonia.Styling.ControlTheme dependencyObject7 = dependencyObject;
                Avalonia.Styling.Style @__object5 = new Avalonia.Styling.Style();
                Avalonia.Styling.Style node7 = @__object5;
                context.PushParent(node7);
                // Matches a Border named PART_MainBorder inside the template while the pointer is
                // over the button; the pseudo-class is written with its leading colon. If the
                // template has no Border by that name, this rule changes nothing.
                node7.Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(((Avalonia.Styling.Selector)(null))), ":pointerover")), typeof(Avalonia.Controls.Border)), "PART_MainBorder");
                Avalonia.Styling.Style style1 = node7;
                Avalonia.Styling.Style dependencyObject8 = node7;
                Avalonia.Styling.Setter @__object6 = new Avalonia.Styling.Setter();
                Avalonia.Styling.Setter node8 = @__object6;
                context.PushParent(node8);
                node8.Property = Avalonia.Controls.Border.BorderBrushProperty;
                Avalonia.Styling.Setter style2 = node8;
                // On hover the border switches from OutlineVariantBrush to OutlineBrush, again as
                // a dynamic resource.
                Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension dynamicResourceExtension3 = new Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("OutlineBrush");
                CompiledAvaloniaXaml.XamlIlContext.Context<global::Belrirel.AvaloniaControls.BelrirelTheme> context4 = context;
                context.ProvideTargetProperty = CompiledAvaloniaXaml.XamlIlHelpers.bda();
                Avalonia.Data.IBinding p6 = dynamicResourceExtension3.ProvideValue(context4);
                context.ProvideTargetProperty = null;
                style2.Value = p6;
                context.PopParent();
                ((Avalonia.Styling.StyleBase)dependencyObject8).Add(node8);
                // Transitions are set by the same hover rule, so they are attached to the border
                // while the pointer is over the button. 2,000,000 ticks make 0.2 s, over which
                // BorderBrush fades to its new value.
                Avalonia.Styling.Setter @__object7 = new Avalonia.Styling.Setter() {
                            Property = Avalonia.Animation.Animatable.TransitionsProperty,
                        };
                Avalonia.Styling.Setter setter = @__object7;
                Avalonia.Animation.Transitions transitions = new Avalonia.Animation.Transitions() {
                            new Avalonia.Animation.BrushTransition() {
                                Property = Avalonia.Controls.Border.BorderBrushProperty,
                                Duration = System.TimeSpan.FromTicks(2000000L),
                            },
                        };
                setter.Value = transitions;
                ((Avalonia.Styling.StyleBase)style1).Add(@__object7);
                context.PopParent();
                ((Avalonia.Styling.StyleBase)dependencyObject7).Add(@__object5);
                // Applies to the button itself while it is disabled: opacity 0.5 dims it and
                // everything inside it to half.
                Avalonia.Styling.Style @__object8 = new Avalonia.Styling.Style() {
                            Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.Nesting(((Avalonia.Styling.Selector)(null))), ":disabled"),
                        };
                ((Avalonia.Styling.StyleBase)@__object8).Add(new Avalonia.Styling.Setter() {
                            Property = Avalonia.Visual.OpacityProperty,
                            Value = ((double)(0.5)),
                        });
                ((Avalonia.Styling.StyleBase)node).Add(@__object8);
                // Closes the theme pushed at the start; after this pop every push in the method
                // has been matched.
                context.PopParent();
                return @__object;
            }
        }
    }
}
