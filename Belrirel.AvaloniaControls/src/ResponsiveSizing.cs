using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Reactive;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Attached properties for defining media query scopes and properties that should be bound to scopes.
/// </summary>
/// <para>
/// These controls are used to enhance an app with responsive styling without the necessity to create bespoke styles for each control. Instead, you can create type based styles that fit the size of the controls they are applied to, and the app will resize that control as necessary. These properties are designed to be used alongside and in addition to the styling attached properties that are available to all controls.
/// </para>
/// <para>
/// This type defines three attached properties that control the behavior of responsive styling: <c>IsScope</c>, <c>BindClasses</c>, and <c>Size</c>.
/// </para>
public sealed class ResponsiveSizing {
    /// <summary>
    /// Width threshold representing a large screen size.
    /// </summary>
    /// <remarks>
    /// Screen sizes that will trigger this size:
    /// - 1080p
    /// - 1200p
    /// - 1440p
    /// - 2160p (4k)
    /// </remarks>
    private const int _mediumLargeSizeThreshold = 1_300;

    /// <summary>
    /// Width threshold representing a medium screen size.
    /// </summary>
    /// <remarks>
    /// Screen resolution that will meet this defintion
    /// - 720p
    /// </remarks>
    private const int _smallMediumSizeThreshold = 950;

    /// <summary>
    /// Keyed weakly by control, so an entry never keeps a removed control alive; each control holds
    /// at most one class subscription.
    /// </summary>
    private static readonly ConditionalWeakTable<Control, IDisposable>
        _subscriptions = new();

    /// <summary>
    /// Defines the <c>IsScope</c> attached property.
    /// </summary>
    public static readonly AttachedProperty<bool> IsScopeProperty =
        AvaloniaProperty.RegisterAttached<ResponsiveSizing, Control, bool>(
            "IsScope",
            inherits: true,
            defaultBindingMode: Avalonia.Data.BindingMode.OneTime);

    /// <summary>
    /// Defines the <c>BindClasses</c> attached property.
    /// </summary>
    public static readonly AttachedProperty<ResponsiveSizeClassSetters>
        BindClassesProperty
            = AvaloniaProperty.RegisterAttached<
                ResponsiveSizing,
                Control,
                ResponsiveSizeClassSetters>("BindClasses");

    /// <summary>
    /// Defines the <c>Size</c> attached property.
    /// </summary>
    public static readonly AttachedProperty<ResponsiveSize> SizeProperty =
        AvaloniaProperty.RegisterAttached<ResponsiveSizing, Control,
            ResponsiveSize>(
            "Size");

    /// <summary>
    /// The static constructor for <c>ResponsiveSizing</c> to initialize the attached properties.
    /// </summary>
    static ResponsiveSizing() {
        // Class handlers registered here run for every Control, not only for subclasses of this
        // type.
        IsScopeProperty
            .Changed
            .AddClassHandler<Control>(IsScopeChanged);

        BindClassesProperty
            .Changed
            .AddClassHandler<Control>(BindClassesChanged);
    }

    /// <summary>
    /// Updates the attributes on the control if the IsScopeProperty changes.
    /// </summary>
    /// <param name="attached">
    /// The control where the property was changed.
    /// </param>
    /// <param name="args">
    /// Arguments about the property change.
    /// </param>
    private static void IsScopeChanged(
        Control attached,
        AvaloniaPropertyChangedEventArgs args) {
        // Only a true value attaches the size listener; false or a cleared value detaches it.
        if (args.NewValue is true) {
            attached.SizeChanged += ScopeControl_OnSizeChanged;
        }
        else {
            attached.SizeChanged -= ScopeControl_OnSizeChanged;
        }

        // This runs on both branches, so clearing IsScope still recomputes Size once from the
        // current bounds rather than resetting it. Before the first layout pass the width is 0,
        // which gives Small.
        UpdateSizes(attached);
    }

    /// <summary>
    /// Updates the value of the SizeProperty if the control's size changes.
    /// </summary>
    /// <param name="sender">
    /// The control that raised the change.
    /// </param>
    /// <param name="e">
    /// Arguments for the size changed event.
    /// </param>
    private static void ScopeControl_OnSizeChanged(object? sender,
        SizeChangedEventArgs e)
        => UpdateSizes((Control)sender!);

    /// <summary>
    /// Updates the value of the SizeProperty based on the current size of the control.
    /// </summary>
    /// <param name="scopeControl">
    /// The control to check for size changes.
    /// </param>
    private static void UpdateSizes(Control scopeControl) {
        // Only the width is compared. For example, 949.9 gives Small, 950 and 1299 give Medium,
        // and 1300 or more gives Large.
        var width = scopeControl.Bounds.Width;
        ResponsiveSize newSize;
        if (width < _smallMediumSizeThreshold) {
            newSize = ResponsiveSize.Small;
        }
        else if (width is >= _smallMediumSizeThreshold and
                 < _mediumLargeSizeThreshold) {
            newSize = ResponsiveSize.Medium;
        }
        else {
            newSize = ResponsiveSize.Large;
        }

        // Writing Size is what pushes new values to any BindClasses subscription observing this
        // control.
        SetSize(scopeControl, newSize);
    }

    /// <summary>
    /// Updates the subscriptions for a control when the BindClassesProperty changes.
    /// </summary>
    /// <param name="listeningControl">
    /// The control for which the subscription should be updated.
    /// </param>
    /// <param name="args">
    /// Arguments for the property changed event.
    /// </param>
    private static void BindClassesChanged(Control listeningControl,
        AvaloniaPropertyChangedEventArgs args) {
        // The old subscription is disposed before a new one is made, so changing the flags never
        // leaves two callbacks writing classes.
        if (_subscriptions.TryGetValue(listeningControl,
                out var previousSubscription)) {
            previousSubscription.Dispose();
            // The entry is removed as well as disposed, because ConditionalWeakTable.Add throws if
            // the key is already present.
            _subscriptions.Remove(listeningControl);
        }

        // A null value ends here with no subscription left in place.
        if (args.NewValue is not ResponsiveSizeClassSetters setters) {
            return;
        }

        // None also leaves the control unsubscribed.
        if (setters == ResponsiveSizeClassSetters.None) {
            return;
        }

        // GetObservable emits the current Size as soon as it is subscribed to, so the classes are
        // applied right away rather than on the next size change.
        var subscription = listeningControl
            .GetObservable(SizeProperty)
            .Subscribe(ApplySizeClasses);

        _subscriptions.Add(listeningControl, subscription);

        return;

        // Only the classes named in the flags are touched. Each one is added when its size matches
        // and removed otherwise. For example, with All and Medium, "medium" is set and "small" and
        // "large" are cleared.
        void ApplySizeClasses(ResponsiveSize responsiveSize) {
            if (setters.HasFlag(ResponsiveSizeClassSetters.Small)) {
                listeningControl.Classes.Set("small",
                    responsiveSize == ResponsiveSize.Small);
            }

            if (setters.HasFlag(ResponsiveSizeClassSetters.Medium)) {
                listeningControl.Classes.Set("medium",
                    responsiveSize == ResponsiveSize.Medium);
            }

            if (setters.HasFlag(ResponsiveSizeClassSetters.Large)) {
                listeningControl.Classes.Set("large",
                    responsiveSize == ResponsiveSize.Large);
            }
        }
    }

    /// <summary>
    /// Sets the IsScopeProperty for the specified <see cref="Control"/>.
    /// </summary>
    /// <param name="obj">The <see cref="Control"/> for which to set the IsScopeProperty.</param>
    /// <param name="value">True to set the IsScopeProperty; false to clear it.</param>
    public static void SetIsScope(Control obj, bool value)
        => obj.SetValue(IsScopeProperty, value);

    /// <summary>
    /// Gets the <c>IsScope</c> property from the specified <see cref="Control"/>.
    /// </summary>
    /// <param name="obj">The <see cref="Control"/> to retrieve the property from.</param>
    /// <returns>
    /// Returns <c>true</c> if the <c>IsScope</c> property is enabled for the specified control;
    /// otherwise, <c>false</c>.
    /// </returns>
    public static bool GetIsScope(Control obj)
        => obj.GetValue(IsScopeProperty);

    /// <summary>
    /// Sets the values of the <see cref="BindClassesProperty"/> property on the specified control.
    /// </summary>
    /// <param name="obj">The control for which to set the property.</param>
    /// <param name="value">The value to set for the property.</param>
    public static void SetBindClasses(Control obj,
        ResponsiveSizeClassSetters value)
        => obj.SetValue(BindClassesProperty, value);

    /// <summary>
    /// Gets the value of the <c>BindClasses</c> property from the specified <see cref="Control"/>.
    /// </summary>
    /// <param name="obj">The <see cref="Control"/> from which to retrieve the <c>BindClasses</c> property.</param>
    /// <returns>
    /// The value of the <c>BindClasses</c> property as a <see cref="ResponsiveSizeClassSetters"/> object.
    /// </returns>
    public static ResponsiveSizeClassSetters GetBindClasses(Control obj)
        => obj.GetValue(BindClassesProperty);

    /// <summary>
    /// Sets the responsive size for the specified control.
    /// </summary>
    /// <param name="obj">The control to set the size for.</param>
    /// <param name="value">The responsive size to set.</param>
    public static void SetSize(Control obj, ResponsiveSize value)
        => obj.SetValue(SizeProperty, value);

    /// <summary>
    /// Gets the value of the <see cref="Size"/> property from the specified <see cref="Control"/>.
    /// </summary>
    /// <param name="obj">The control from which to retrieve the <see cref="Size"/> property.</param>
    /// <returns>The value of the <see cref="Size"/> property.</returns>
    public static ResponsiveSize GetSize(Control obj)
        => obj.GetValue(SizeProperty);
}
