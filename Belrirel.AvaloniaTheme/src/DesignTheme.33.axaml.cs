/*
 * Builds part of the BelrirelTabItem look for this theme. Build_258 creates a template tree: a
 * Border holding a horizontal StackPanel with leading, header and trailing ContentPresenters. Each
 * of these elements is named and registered in the context's name scope, so selectors can reach it
 * through Template().Name(...). Build_259 builds the control theme, with base setters, a
 * ControlTemplate whose content comes from Build_260, and nested pseudo-class styles. Those styles
 * restyle named template parts when the control is hovered, pressed, focused, disabled or
 * selected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Controls.Templates;

namespace Belrirel.AvaloniaTheme;
    public partial class DesignTheme : Styles
    {
        private partial class d
        {
            /// <summary>
            /// Returns the Border as the root of the tree. Its five box properties are bound to the
            /// templated control, so the control's padding, background, border and corner radius
            /// show on this Border.
            /// </summary>
            public static object Build_258(IServiceProvider c)
            {
                // The context carries the name scope that every named part below is registered in;
                // the border is set as the intermediate root before any child is attached.
                var e = CreateContext(c);
                var border = new Border();
                e.IntermediateRoot = border;
                ((ISupportInitialize)border).BeginInit();
                border.Name = "PART_Border";
                // Both the Name and the name-scope registration use the same string, so a lookup
                // by name and a style selector on the name find the same element.
                e.AvaloniaNameScope.Register("PART_Border", border);
                border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());

                var contentPanel = new StackPanel();
                ((ISupportInitialize)contentPanel).BeginInit();
                border.Child = contentPanel;
                contentPanel.Name = "PART_ContentPanel";
                e.AvaloniaNameScope.Register("PART_ContentPanel", contentPanel);
                // Horizontal with a spacing of 6 places the three presenters side by side:
                // leading, then header, then trailing.
                contentPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
                contentPanel.SetValue(StackPanel.SpacingProperty, 6d, BindingPriority.Template);

                var leadingPresenter = new ContentPresenter();
                ((ISupportInitialize)leadingPresenter).BeginInit();
                contentPanel.Children.Add(leadingPresenter);
                leadingPresenter.Name = "PART_LeadingPresenter";
                e.AvaloniaNameScope.Register("PART_LeadingPresenter", leadingPresenter);
                leadingPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // Leading supplies the content of the first slot.
                leadingPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(BelrirelTabItem.LeadingProperty).ProvideValue(), BindingPriority.Template);
                // IsNotNull turns a null Leading into IsVisible false, so an unset Leading hides
                // the presenter instead of leaving an empty slot.
                leadingPresenter.Bind(Visual.IsVisibleProperty, new TemplateBinding(BelrirelTabItem.LeadingProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue());
                ((ISupportInitialize)leadingPresenter).EndInit();

                var headerPresenter = new ContentPresenter();
                ((ISupportInitialize)headerPresenter).BeginInit();
                contentPanel.Children.Add(headerPresenter);
                headerPresenter.Name = "PART_HeaderPresenter";
                e.AvaloniaNameScope.Register("PART_HeaderPresenter", headerPresenter);
                headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // Unlike the other two slots, the header has no visibility converter, so its
                // presenter stays visible even when Header is null.
                headerPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(HeaderedContentControl.HeaderProperty).ProvideValue(), BindingPriority.Template);
                // HeaderTemplate, if set, decides how a non-control Header value is shown.
                headerPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(HeaderedContentControl.HeaderTemplateProperty).ProvideValue());
                ((ISupportInitialize)headerPresenter).EndInit();

                var trailingPresenter = new ContentPresenter();
                ((ISupportInitialize)trailingPresenter).BeginInit();
                contentPanel.Children.Add(trailingPresenter);
                trailingPresenter.Name = "PART_TrailingPresenter";
                e.AvaloniaNameScope.Register("PART_TrailingPresenter", trailingPresenter);
                trailingPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // Trailing follows the same pattern as Leading: the content is bound, and a null
                // value hides the presenter.
                trailingPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(BelrirelTabItem.TrailingProperty).ProvideValue(), BindingPriority.Template);
                trailingPresenter.Bind(Visual.IsVisibleProperty, new TemplateBinding(BelrirelTabItem.TrailingProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue());
                ((ISupportInitialize)trailingPresenter).EndInit();

                ((ISupportInitialize)contentPanel).EndInit();
                ((ISupportInitialize)border).EndInit();
                // The caller receives the Border; the named parts stay reachable through the name
                // scope.
                return border;
            }

            /// <summary>
            /// Default theme for BelrirelTabItem. Nested state styles are listed in order. Where two
            /// of them set the same property, the later one wins.
            /// </summary>
            public static unsafe object Build_259(IServiceProvider c)
            {
                var e = CreateContext(c);
                var controlTheme = new ControlTheme(typeof(BelrirelTabItem));
                // Pushing the theme as the parent lets the setters and styles below resolve
                // against it; the PopParent before the return must stay paired with this call.
                e.PushParent(controlTheme);
                controlTheme.Setters.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
                controlTheme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
                controlTheme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
                // The colour value has an alpha byte of zero, so the background draws nothing.
                controlTheme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                // A dynamic resource is looked up by key and follows later changes to that
                // resource.
                controlTheme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale300")));
                // The 2-unit border is always laid out; its brush is transparent, so
                // :focus-visible only has to swap the brush and the control's size does not
                // change.
                controlTheme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2d, 2d, 2d, 2d)));
                controlTheme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                controlTheme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8d, 8d, 8d, 8d)));
                // Sets 16 units of padding left and right and 6 units top and bottom.
                controlTheme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16d, 6d, 16d, 6d)));
                controlTheme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 0d));
                controlTheme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
                // The default focus adorner is turned off; keyboard focus is shown by the
                // :focus-visible border brush below.
                controlTheme.Setters.Add(new Setter(Control.FocusAdornerProperty, null));
                // The template passes Build_260's address, as a function pointer, to the deferred
                // factory together with the context, so its content is produced through that
                // method.
                controlTheme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_260, (IServiceProvider)e)
                }));

                // Hover recolours the header only when the item is not selected.
                var style = new Style(x => x.Nesting().Not(y => y.Class(":selected")).Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_HeaderPresenter"));
                style.Setters.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushPurple400")));
                controlTheme.Children.Add(style);

                style = new Style(x => x.Nesting().Class(":pressed").Template().OfType<Border>().Name("PART_Border"));
                style.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
                controlTheme.Children.Add(style);

                // The pressed style comes after the hover style, so a hovered item that is also
                // pressed gets the BrushGreyscale050 header.
                style = new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_HeaderPresenter"));
                style.Setters.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
                controlTheme.Children.Add(style);

                style = new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Border>().Name("PART_Border"));
                style.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple400")));
                controlTheme.Children.Add(style);

                // The opacity is set on the Border, and opacity affects everything the element
                // draws, so the panel and all three presenters fade to 0.4 with it.
                style = new Style(x => x.Nesting().Class(":disabled").Template().OfType<Border>().Name("PART_Border"));
                style.Setters.Add(new Setter(Visual.OpacityProperty, 0.4));
                controlTheme.Children.Add(style);

                // When the item is selected, a Border named PART_Underline in the template is made
                // fully opaque and painted purple.
                style = new Style(x => x.Nesting().Class(":selected").Template().OfType<Border>().Name("PART_Underline"));
                style.Setters.Add(new Setter(Visual.OpacityProperty, 1d));
                style.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushPurple400")));
                controlTheme.Children.Add(style);

                // This style is listed after the pressed style, so a selected item that is pressed
                // keeps a BrushPurple400 header instead of BrushGreyscale050.
                style = new Style(x => x.Nesting().Class(":selected").Template().OfType<ContentPresenter>().Name("PART_HeaderPresenter"));
                style.Setters.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushPurple400")));
                controlTheme.Children.Add(style);

                // Pops the theme pushed as parent above, so the context is balanced before the
                // theme is returned.
                e.PopParent();
                return controlTheme;
            }
        }
    }
