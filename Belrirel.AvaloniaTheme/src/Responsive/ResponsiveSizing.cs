/*
 * Attached properties that sort a root control's width into Small, Medium or Large and let
 * descendants react. Setting IsRootScope to true subscribes to that control's SizeChanged. Each
 * change posts UpdateSizes to the UI thread, which picks a size from Bounds.Width and writes Size
 * and IsSmallSize; both inherit, so descendants see them. BindClasses lets any control toggle the
 * small, medium and large style classes from its Size. That subscription is kept per control in a
 * weak table and replaced whenever the flags change.
 */
using System;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Reactive;
using Avalonia.Threading;

namespace Belrirel.AvaloniaTheme.Responsive;

public sealed class ResponsiveSizing
{
    /// <summary>
    /// A weak table holds each control's class subscription without keeping the control alive.
    /// </summary>
    private static readonly ConditionalWeakTable<Control, IDisposable> _subscriptions = new();

    /// <summary>
    /// Widths are compared against these values: 949.9 is Small, 950 and 1299 are Medium, 1300 is
    /// Large.
    /// </summary>
    private const int _mediumLargeSizeThreshold = 1300;
    private const int _smallMediumSizeThreshold = 950;

    public static readonly AttachedProperty<bool> IsRootScopeProperty =
        AvaloniaProperty.RegisterAttached<ResponsiveSizing, Control, bool>(
            "IsRootScope",
            defaultBindingMode: BindingMode.OneTime
        );

    public static readonly AttachedProperty<ResponsiveSizeClassSetters> BindClassesProperty =
        AvaloniaProperty.RegisterAttached<ResponsiveSizing, Control, ResponsiveSizeClassSetters>(
            "BindClasses",
            ResponsiveSizeClassSetters.None
        );

    /// <summary>
    /// The third argument makes Size inherit, so a value set on the root scope reaches every
    /// descendant that does not set its own.
    /// </summary>
    public static readonly AttachedProperty<ResponsiveSize> SizeProperty =
        AvaloniaProperty.RegisterAttached<ResponsiveSizing, Control, ResponsiveSize>(
            "Size",
            ResponsiveSize.None,
            true
        );

    public static readonly AttachedProperty<bool> IsSmallSizeProperty =
        AvaloniaProperty.RegisterAttached<ResponsiveSizing, Control, bool>(
            "IsSmallSize",
            inherits: true
        );

    /// <summary>
    /// Class handlers are registered once for the type, so the property-changed callbacks run for
    /// every Control.
    /// </summary>
    static ResponsiveSizing()
    {
        IsRootScopeProperty.Changed.AddClassHandler<Control>(IsRootScopeChanged);
        BindClassesProperty.Changed.AddClassHandler<Control>(BindClassesChanged);
    }

    private static void IsRootScopeChanged(Control attached, AvaloniaPropertyChangedEventArgs args)
    {
        if (args.NewValue is true)
        {
            // Changed fires only when the value actually changes, so setting true twice does not
            // attach the handler twice.
            attached.SizeChanged += ScopeControl_OnSizeChanged;
        }
        else
        {
            attached.SizeChanged -= ScopeControl_OnSizeChanged;
        }

        // The update runs even when the flag is cleared, so the control keeps a final size based
        // on its current bounds.
        Dispatcher.UIThread.Post(() => UpdateSizes(attached));
    }

    private static void ScopeControl_OnSizeChanged(object? sender, SizeChangedEventArgs e)
    {
        var scopeControl = (Control)sender!;
        Dispatcher.UIThread.Post(() => UpdateSizes(scopeControl));
    }

    private static void UpdateSizes(Control scopeControl)
    {
        var width = scopeControl.Bounds.Width;
        var size = width switch
        {
            < _smallMediumSizeThreshold => ResponsiveSize.Small,
            >= _smallMediumSizeThreshold and < _mediumLargeSizeThreshold => ResponsiveSize.Medium,
            _ => ResponsiveSize.Large
        };

        // Writing Size here is the point where inheritance pushes the new value down the tree to
        // BindClasses subscribers and the size markup extensions.
        SetSize(scopeControl, size);
        SetIsSmallSize(scopeControl, size == ResponsiveSize.Small);
    }

    private static void BindClassesChanged(
        Control listeningControl,
        AvaloniaPropertyChangedEventArgs args
    )
    {
        if (args.NewValue is not ResponsiveSizeClassSetters setters)
            return;

        // Any earlier subscription is disposed first, so a control never has two observers setting
        // its classes.
        if (_subscriptions.TryGetValue(listeningControl, out var oldSub))
        {
            oldSub.Dispose();
            _subscriptions.Remove(listeningControl);
        }

        // With None, the classes that were last set stay on the control, because nothing clears
        // them.
        if (setters == ResponsiveSizeClassSetters.None)
            return;

        // GetObservable emits the current size right away, so the classes are correct before any
        // change happens.
        var subscription = listeningControl
            .GetObservable(SizeProperty)
            .Subscribe(new AnonymousObserver<ResponsiveSize>(size =>
            {
                // Each flag controls only its own class. For example, Small|Large at size Medium
                // removes small and large and leaves medium untouched.
                if (setters.HasFlag(ResponsiveSizeClassSetters.Small))
                    listeningControl.Classes.Set("small", size == ResponsiveSize.Small);
                if (setters.HasFlag(ResponsiveSizeClassSetters.Medium))
                    listeningControl.Classes.Set("medium", size == ResponsiveSize.Medium);
                if (setters.HasFlag(ResponsiveSizeClassSetters.Large))
                    listeningControl.Classes.Set("large", size == ResponsiveSize.Large);
            }));

        _subscriptions.Add(listeningControl, subscription);
    }

    public static void SetIsRootScope(Control obj, bool value) =>
        obj.SetValue(IsRootScopeProperty, value);

    public static bool GetIsRootScope(Control obj) => obj.GetValue(IsRootScopeProperty);

    public static void SetBindClasses(Control obj, ResponsiveSizeClassSetters value) =>
        obj.SetValue(BindClassesProperty, value);

    public static ResponsiveSizeClassSetters GetBindClasses(Control obj) =>
        obj.GetValue(BindClassesProperty);

    public static void SetSize(Control obj, ResponsiveSize value) => obj.SetValue(SizeProperty, value);

    public static ResponsiveSize GetSize(Control obj) => obj.GetValue(SizeProperty);

    public static void SetIsSmallSize(Control obj, bool value) =>
        obj.SetValue(IsSmallSizeProperty, value);

    public static bool GetIsSmallSize(Control obj) => obj.GetValue(IsSmallSizeProperty);
}
