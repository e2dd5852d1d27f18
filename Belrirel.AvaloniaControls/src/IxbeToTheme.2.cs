/*
 * Builds Avalonia control themes in code for three controls, and each factory returns a new
 * ControlTheme of setters plus a template. The toggle-button theme has a single ContentPresenter
 * template that draws background, border and content. The route-container template stacks two
 * named page presenters in one Panel. The pull-navigator theme hides its previous and next
 * presenters by default and shows one of them only while the matching pulling pseudo-class is set
 * on the control.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
	internal static ControlTheme CreateClearToggleButtonTheme()
	{
		var theme = new ControlTheme { TargetType = typeof(ClearToggleButton) };
		// A transparent brush rather than no brush keeps the whole presenter area hit-testable,
		// since this brush is template-bound to the presenter that draws it.
		theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
		theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ToggleButtonForeground")));
		theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("ToggleButtonBorderBrush")));
		theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)));
		theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ControlCornerRadius")));
		theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0)));
		theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
		theme.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
		theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
		// Starting from an explicit "none" transform, together with the 75 ms transition below,
		// makes any later RenderTransform change interpolate instead of jumping.
		theme.Setters.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("none")));
		theme.Setters.Add(new Setter(Animatable.TransitionsProperty, new Transitions
		{
			new TransformOperationsTransition
			{
				Property = Visual.RenderTransformProperty,
				Duration = TimeSpan.FromMilliseconds(75)
			}
		}));
		// The template is just one ContentPresenter, so every visual property reaches it through a
		// template binding; removing any one of these bindings stops the matching control property
		// from having an effect.
		theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ClearToggleButton>((_, scope) =>
		{
			var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
			// Registering in the template's name scope lets "PART_ContentPresenter" be found by
			// name once the template is applied.
			presenter.RegisterInNameScope(scope);
			presenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
			presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
			presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
			presenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
			presenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			presenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
			presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
			presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
			presenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
			// Set at template priority, like the template bindings, so an underscore in text
			// content is treated as an access-key marker.
			presenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);
			return presenter;
		})));
		return theme;
	}

	internal static ControlTheme CreateRouteContainerTheme()
	{
		var theme = new ControlTheme { TargetType = typeof(RouteContainer) };
		theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<RouteContainer>((_, scope) =>
		{
			// A Panel overlays its children in the same space, and presenter B, added second,
			// draws above presenter A wherever both show content.
			var panel = new Panel();
			var presenterA = new ContentPresenter { Name = "PART_PagePresenterA" };
			panel.Children.Add(presenterA);
			presenterA.RegisterInNameScope(scope);
			var presenterB = new ContentPresenter { Name = "PART_PagePresenterB" };
			panel.Children.Add(presenterB);
			presenterB.RegisterInNameScope(scope);
			return panel;
		})));
		return theme;
	}

	internal static ControlTheme CreatePullNavigatorTheme()
	{
		var theme = new ControlTheme { TargetType = typeof(PullNavigator) };
		// Anything the template draws outside the control's bounds is clipped.
		theme.Setters.Add(new Setter(Visual.ClipToBoundsProperty, true));
		theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<PullNavigator>(BuildPullNavigatorTemplate)));

		// These two styles hide both side presenters by default, and the pulling styles below are
		// added later so their matching setters win while their pseudo-class is active.
		var previousHidden = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_PreviousPresenter"));
		previousHidden.Setters.Add(new Setter(Visual.IsVisibleProperty, false));
		theme.Children.Add(previousHidden);

		var nextHidden = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_NextPresenter"));
		nextHidden.Setters.Add(new Setter(Visual.IsVisibleProperty, false));
		theme.Children.Add(nextHidden);

		// While the control has ":pulling-left", only the previous presenter is shown;
		// ":pulling-right" does the same for the next presenter.
		var previousPulling = new Style(x => x.Nesting().Class(":pulling-left").Template().OfType<ContentPresenter>().Name("PART_PreviousPresenter"));
		previousPulling.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
		theme.Children.Add(previousPulling);

		var nextPulling = new Style(x => x.Nesting().Class(":pulling-right").Template().OfType<ContentPresenter>().Name("PART_NextPresenter"));
		nextPulling.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
		theme.Children.Add(nextPulling);

		return theme;
	}
}
