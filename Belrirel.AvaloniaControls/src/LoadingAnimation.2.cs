/*
 * Runs a pulsing scale animation on the template's required child part, using the compositor
 * rather than the layout system. Loading the control, unloading it and changes to IsActive start
 * or stop the pulse. Starting builds a looping key-frame animation on the child's composition
 * visual. It also subscribes to the child's bounds so the scaling center stays in the middle of
 * the child. Stopping drops that subscription and returns the visual to full size.
 */
using System;
using System.Numerics;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Animation.Easings;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.Composition.Animations;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// A loading animation control that creates a breathing, pulsing effect.
/// </summary>
[TemplatePart("PART_Child", typeof(Control), IsRequired = true)]
public class LoadingAnimation : TemplatedControl
{
	/// <summary>
	/// Defines the <see cref="IsActive"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsActiveProperty =
		AvaloniaProperty.Register<LoadingAnimation, bool>(nameof(IsActive), defaultValue: true);

	/// <summary>
	/// Set when the template is applied; until then every animation method returns early.
	/// </summary>
	private Control? _child;
	/// <summary>
	/// Kept so a restart or a stop disposes the previous bounds listener instead of stacking
	/// another one.
	/// </summary>
	private IDisposable? _boundsSubscription;

	static LoadingAnimation()
	{
		IsActiveProperty.Changed.AddClassHandler<LoadingAnimation>(
			(animation, args) => IsActiveChanged(animation, args));
		
		// Centered by default so the control takes its desired size rather than stretching to fill
		// its slot.
		HorizontalAlignmentProperty.OverrideDefaultValue<LoadingAnimation>(HorizontalAlignment.Center);
		VerticalAlignmentProperty.OverrideDefaultValue<LoadingAnimation>(VerticalAlignment.Center);
	}

	/// <summary>
	/// Gets or sets a value controlling whether the animation is active.
	/// </summary>
	public bool IsActive
	{
		get => GetValue(IsActiveProperty);
		set => SetValue(IsActiveProperty, value);
	}

	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);
		_child = e.NameScope.Get<Control>("PART_Child");
	}

	protected override void OnLoaded(RoutedEventArgs e)
	{
		base.OnLoaded(e);
		// An IsActive change before loading can find no child or visual yet, so loading is where
		// the animation gets its first chance to start.
		if (IsActive)
			AddScalingCompositionAnimation();
	}

	protected override void OnUnloaded(RoutedEventArgs e)
	{
		base.OnUnloaded(e);
		RemoveCompositionAnimations();
	}

	private static void IsActiveChanged(LoadingAnimation animation, AvaloniaPropertyChangedEventArgs args)
	{
		// NewValue is untyped, so the pattern checks both match the bool and ignore anything else.
		if (args.NewValue is true)
			animation.AddScalingCompositionAnimation();
		else if (args.NewValue is false)
			animation.RemoveCompositionAnimations();
	}

	private void AddScalingCompositionAnimation()
	{
		if (_child is null) return;

		var visual = ElementComposition.GetElementVisual(_child);
		// A composition visual exists only once the child is attached to a rendered tree.
		if (visual?.Compositor is null) return;

		var compositor = visual.Compositor;
		
		// Create breathing animation with smooth transitions.
		var scaleAnim = compositor.CreateVector3KeyFrameAnimation();
		scaleAnim.Target = "Scale";
		scaleAnim.Duration = TimeSpan.FromSeconds(1);
		scaleAnim.IterationBehavior = AnimationIterationBehavior.Forever;
		// Alternate makes one pass run 1.0 to 0.5 and the next run 0.5 back to 1.0, so a full
		// breath takes two seconds.
		scaleAnim.Direction = PlaybackDirection.Alternate; // Oscillate back and forth.
		
		// Keyframes: large (1.0) -> small (0.5) -> large (1.0)
		scaleAnim.InsertKeyFrame(0f, new Vector3(1f, 1f, 0f), new LinearEasing());
		scaleAnim.InsertKeyFrame(1.0f, new Vector3(0.5f, 0.5f, 0f), new LinearEasing());

		var animationGroup = compositor.CreateAnimationGroup();
		animationGroup.Add(scaleAnim);

		// Set center point for scaling.
		UpdateCenterPoint();

		// Apply and start the animation.
		visual.StartAnimationGroup(animationGroup);
		
		// Subscribe to bounds changes to update center point.
		_boundsSubscription?.Dispose();
		_boundsSubscription = _child.GetObservable(BoundsProperty).Subscribe(_ => UpdateCenterPoint());
	}
	
	private void UpdateCenterPoint()
	{
		if (_child is null) return;
		
		var visual = ElementComposition.GetElementVisual(_child);
		if (visual is null) return;

		// A child 40 by 20 gets center (20, 10, 0), so it shrinks toward its middle instead of its
		// top-left corner.
		visual.CenterPoint = new Vector3(
			(float)_child.Bounds.Width / 2f,
			(float)_child.Bounds.Height / 2f,
			0f);
	}

	private void RemoveCompositionAnimations()
	{
		// Disposed before the null checks so the listener is dropped even when the child or visual
		// is gone.
		_boundsSubscription?.Dispose();
		_boundsSubscription = null;
		
		if (_child is null) return;

		var visual = ElementComposition.GetElementVisual(_child);
		if (visual is null) return;
		
		// Puts the visual back at full size so a stopped animation does not leave it shrunk.
		visual.Scale = new Vector3D(1, 1, 0);
	}
}
