/*
 * Builds the control theme for Expander: colors come from dynamic resources, with rounded corners,
 * a font and a template factory, and nested styles change the root border on pointer-over and when
 * disabled. Build_135 creates the theme, and its template delegate calls Build_136 each time a
 * control is templated, passing the same service provider so resource lookups resolve the same
 * way. Build_136 builds a border holding a dock panel with a header toggle docked at the top and a
 * content border wrapping a presenter. Expansion state flows both ways between the header's
 * IsChecked and IsExpanded.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
	private partial class XamlClosure_4
	{
		public static object Build_135(IServiceProvider serviceProvider)
		{
			// The template delegate ignores its control argument and builds a fresh tree on each
			// call.
			return new ControlTheme(typeof(Expander))
			{
				Setters =
				{
					new Setter(InputElement.IsTabStopProperty, false),
					new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800").ProvideValue(serviceProvider)),
					new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050").ProvideValue(serviceProvider)),
					new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0.0, 0.0, 0.0, 0.0)),
					new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16.0, 16.0, 16.0, 16.0)),
					new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
					new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat),
					new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Expander>((_, nameScope) => Build_136(serviceProvider, nameScope)))
				},
				Children =
				{
					new Style(x => x.Nesting().Class(":pointerover").Template().OfType(typeof(Border)).Name("PART_RootBorder"))
					{
						// The selector matches the template border named PART_RootBorder, so
						// renaming it in Build_136 would silently drop this hover background.
						Setters =
						{
							new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700").ProvideValue(serviceProvider))
						}
					},
					new Style(x => x.Nesting().Class(":disabled").Template().OfType(typeof(Border)).Name("PART_RootBorder"))
					{
						// Opacity is set on the root border, so the header and the content fade
						// together.
						Setters =
						{
							new Setter(Visual.OpacityProperty, 0.5)
						}
					}
				}
			};
		}

		public static Control Build_136(IServiceProvider serviceProvider, INameScope nameScope)
		{
			Border rootBorder = new Border { Name = "PART_RootBorder" };
			nameScope.Register("PART_RootBorder", rootBorder);
			// At template priority, so a local value set on the border can override it.
			rootBorder.SetValue(Decorator.PaddingProperty, new Thickness(0.0, 0.0, 0.0, 0.0), BindingPriority.Template);
			rootBorder[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
			rootBorder[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
			rootBorder[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
			rootBorder[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

			DockPanel dockPanel = new DockPanel();
			rootBorder.Child = dockPanel;

			ToggleButton header = new ToggleButton { Name = "ExpanderHeader" };
			dockPanel.Children.Add(header);
			nameScope.Register("ExpanderHeader", header);
			header.SetValue(TemplatedControl.PaddingProperty, new Thickness(16.0, 16.0, 16.0, 16.0), BindingPriority.Template);
			header[!ContentControl.ContentProperty] = new TemplateBinding(HeaderedContentControl.HeaderProperty);
			header[!ContentControl.ContentTemplateProperty] = new TemplateBinding(HeaderedContentControl.HeaderTemplateProperty);
			header.SetValue(DockPanel.DockProperty, Dock.Top, BindingPriority.Template);
			// TwoWay lets a click on the header change IsExpanded on the Expander; one-way would
			// flip only the button.
			header[!ToggleButton.IsCheckedProperty] = new TemplateBinding(Expander.IsExpandedProperty) { Mode = BindingMode.TwoWay };
			header[!InputElement.IsEnabledProperty] = new TemplateBinding(InputElement.IsEnabledProperty);
			// The resource may come back as a binding or as a plain theme value, and each form
			// needs a different way of being applied.
			object headerTheme = new StaticResourceExtension("AccordionToggleButtonTheme").ProvideValue(serviceProvider);
			if (headerTheme is IBinding headerThemeBinding)
			{
				// A binding can't be stored with SetValue, so it goes through the binding indexer.
				header[!StyledElement.ThemeProperty] = headerThemeBinding;
			}
			else
			{
				header.SetValue(StyledElement.ThemeProperty, headerTheme, BindingPriority.Template);
			}

			Border contentBorder = new Border { Name = "ExpanderContent" };
			dockPanel.Children.Add(contentBorder);
			nameScope.Register("ExpanderContent", contentBorder);
			// Top padding is 0 because the header already supplies 16 below itself, so the gap
			// matches the 16 on the sides.
			contentBorder.SetValue(Decorator.PaddingProperty, new Thickness(16.0, 0.0, 16.0, 16.0), BindingPriority.Template);
			// When IsExpanded is false the border is hidden and leaves layout, so the dock panel
			// shrinks to the header height.
			contentBorder[!Visual.IsVisibleProperty] = new TemplateBinding(Expander.IsExpandedProperty);

			ContentPresenter contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
			contentBorder.Child = contentPresenter;
			nameScope.Register("PART_ContentPresenter", contentPresenter);
			contentPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
			contentPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
			contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
			contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
			// Forwarding Foreground gives the content the theme's foreground color.
			contentPresenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);

			return rootBorder;
		}
	}
}
