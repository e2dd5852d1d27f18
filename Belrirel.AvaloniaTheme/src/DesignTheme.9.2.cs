/*
 * Builds the visual tree for a tab item template. The outer border takes its padding, background,
 * border brush, thickness and corner radius from the templated control. Inside it, a dock panel
 * holds a two-unit underline at the bottom and a horizontal row of leading, header and trailing
 * presenters. Each named part is registered in the context's name scope so it can be found by name
 * once the template is applied. Every element is wrapped in BeginInit and EndInit, and children
 * finish initializing before their parents, innermost first.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
	public partial class DesignTheme : Styles
	{
		private partial class XamlClosure_4
		{
			public static object Build_150(IServiceProvider serviceProvider)
			{
				var context = CreateContext(serviceProvider);
				var border = new Border();
				context.IntermediateRoot = border;
				((ISupportInitialize)border).BeginInit();
				// Name and the registered key carry the same string for each part; keep the two in
				// step when renaming a part.
				border.Name = "PART_Border";
				context.AvaloniaNameScope.Register("PART_Border", border);
				AvaloniaObjectExtensions.Bind(border, Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(border, Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(border, Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(border, Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(border, Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());

				var dockPanel = new DockPanel();
				((ISupportInitialize)dockPanel).BeginInit();
				border.Child = dockPanel;

				// The underline is added before the content panel because DockPanel arranges
				// children in order and by default lets the last child fill the space that
				// remains; swapping them would make the underline the filling child.
				var underline = new Border();
				((ISupportInitialize)underline).BeginInit();
				dockPanel.Children.Add(underline);
				underline.Name = "PART_Underline";
				context.AvaloniaNameScope.Register("PART_Underline", underline);
				// These values use Template priority, so they rank below local values and
				// animations; opacity 0 keeps the underline hidden until a value of higher
				// priority raises it.
				underline.SetValue(Visual.OpacityProperty, 0.0, BindingPriority.Template);
				underline.SetValue(Layoutable.HeightProperty, 2.0, BindingPriority.Template);
				// The 4-unit top margin keeps the underline apart from the content row above it.
				underline.SetValue(Layoutable.MarginProperty, new Thickness(0.0, 4.0, 0.0, 0.0), BindingPriority.Template);
				// A radius of 1 is half the height of 2, which gives the underline fully rounded
				// ends.
				underline.SetValue(Border.CornerRadiusProperty, new CornerRadius(1.0), BindingPriority.Template);
				underline.SetValue(DockPanel.DockProperty, Dock.Bottom, BindingPriority.Template);
				((ISupportInitialize)underline).EndInit();

				var contentPanel = new StackPanel();
				((ISupportInitialize)contentPanel).BeginInit();
				dockPanel.Children.Add(contentPanel);
				contentPanel.Name = "PART_ContentPanel";
				context.AvaloniaNameScope.Register("PART_ContentPanel", contentPanel);
				// Horizontal orientation with spacing 6 lays out the leading, header and trailing
				// presenters left to right, 6 units apart.
				contentPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
				contentPanel.SetValue(StackPanel.SpacingProperty, 6.0, BindingPriority.Template);

				var leadingPresenter = new ContentPresenter();
				((ISupportInitialize)leadingPresenter).BeginInit();
				contentPanel.Children.Add(leadingPresenter);
				leadingPresenter.Name = "PART_LeadingPresenter";
				context.AvaloniaNameScope.Register("PART_LeadingPresenter", leadingPresenter);
				leadingPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
				// The leading presenter shows the tab item's Leading value and is hidden through
				// the IsNotNull converter when that value is null; any non-null value, even an
				// empty string, keeps it visible.
				AvaloniaObjectExtensions.Bind(leadingPresenter, ContentPresenter.ContentProperty, new TemplateBinding(BelrirelTabItem.LeadingProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(leadingPresenter, Visual.IsVisibleProperty, new TemplateBinding(BelrirelTabItem.LeadingProperty)
				{
					Converter = ObjectConverters.IsNotNull
				}.ProvideValue());
				((ISupportInitialize)leadingPresenter).EndInit();

				var headerPresenter = new ContentPresenter();
				((ISupportInitialize)headerPresenter).BeginInit();
				contentPanel.Children.Add(headerPresenter);
				headerPresenter.Name = "PART_HeaderPresenter";
				context.AvaloniaNameScope.Register("PART_HeaderPresenter", headerPresenter);
				headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
				// Header content and its template come from the HeaderedContentControl properties,
				// and Foreground is passed through so the header text uses the control's
				// foreground.
				AvaloniaObjectExtensions.Bind(headerPresenter, ContentPresenter.ContentProperty, new TemplateBinding(HeaderedContentControl.HeaderProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(headerPresenter, ContentPresenter.ContentTemplateProperty, new TemplateBinding(HeaderedContentControl.HeaderTemplateProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(headerPresenter, ContentPresenter.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
				((ISupportInitialize)headerPresenter).EndInit();

				var trailingPresenter = new ContentPresenter();
				((ISupportInitialize)trailingPresenter).BeginInit();
				contentPanel.Children.Add(trailingPresenter);
				trailingPresenter.Name = "PART_TrailingPresenter";
				context.AvaloniaNameScope.Register("PART_TrailingPresenter", trailingPresenter);
				trailingPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
				// The trailing presenter uses the same pattern as the leading one, and is hidden
				// when BelrirelTabItem.Trailing is null.
				AvaloniaObjectExtensions.Bind(trailingPresenter, ContentPresenter.ContentProperty, new TemplateBinding(BelrirelTabItem.TrailingProperty).ProvideValue());
				AvaloniaObjectExtensions.Bind(trailingPresenter, Visual.IsVisibleProperty, new TemplateBinding(BelrirelTabItem.TrailingProperty)
				{
					Converter = ObjectConverters.IsNotNull
				}.ProvideValue());
				((ISupportInitialize)trailingPresenter).EndInit();

				((ISupportInitialize)contentPanel).EndInit();
				((ISupportInitialize)dockPanel).EndInit();
				((ISupportInitialize)border).EndInit();
				// The returned border is the template root, and every part built above hangs
				// beneath it.
				return border;
			}
		}
	}
}
