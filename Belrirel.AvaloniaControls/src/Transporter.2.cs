/*
 * Attached properties move a control between up to three host parents, picked by its Size value. A
 * change to Size or to any host posts a move. The move takes the control out of its current Panel,
 * Decorator or ContentControl parent and puts it into the host for the current size. IsReattaching
 * is set during the move, and a posted move that sees it set does nothing.
 * WireDataContextToResource separately hands a root control's DataContext to a control held in its
 * resources.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Controls a logical tree location based on responsive rules
/// </summary>
public sealed class Transporter : AvaloniaObject
{
    public static readonly AttachedProperty<Control?> SmallProperty =
        AvaloniaProperty
            .RegisterAttached<Transporter, Control, Control?>("Small");

    public static readonly AttachedProperty<Control?> MediumProperty =
        AvaloniaProperty
            .RegisterAttached<Transporter, Control, Control?>("Medium");

    public static readonly AttachedProperty<Control?> LargeProperty =
        AvaloniaProperty
            .RegisterAttached<Transporter, Control, Control?>("Large");

    public static readonly AttachedProperty<ResponsiveSize?> SizeProperty =
        AvaloniaProperty
            .RegisterAttached<Transporter, Control, ResponsiveSize?>("Size");

    public static readonly AttachedProperty<bool> IsReattachingProperty =
        AvaloniaProperty
            .RegisterAttached<Transporter, Control, bool>("IsReattaching");

    static Transporter()
    {
        // All four change handlers funnel into TransportControl.
        SizeProperty.Changed.AddClassHandler<Control>(HandleSizeChanged);
        SmallProperty.Changed.AddClassHandler<Control>(HandleSmallChanged);
        MediumProperty.Changed.AddClassHandler<Control>(HandleMediumChanged);
        LargeProperty.Changed.AddClassHandler<Control>(HandleLargeChanged);
    }

    /// <summary>
    /// Wire the data context of the root control to the specified resource
    /// </summary>
    public static Control WireDataContextToResource(
        Control rootControl,
        string resourceName)
    {
        // Throws ArgumentException when the resource entry is not a Control.
        if (rootControl.Resources[resourceName] is not Control resourceControl)
        {
            throw new ArgumentException($"Resource key '{resourceName}' was not a '{nameof(Control)}'");
        }

        // An existing DataContext is copied once; later changes to the root's DataContext are not
        // forwarded.
        if (rootControl.DataContext is not null)
        {
            resourceControl.SetCurrentValue(StyledElement.DataContextProperty, rootControl.DataContext);
        }
        else
        {
            // With no DataContext yet, only the first DataContextChanged is forwarded, because the
            // handler unsubscribes itself.
            rootControl.DataContextChanged += Handler;
        }

        return resourceControl;

        // When data context is set, wire it to the resource
        void Handler(object? sender, EventArgs e)
        {
            if (sender is Control control)
            {
                resourceControl.SetCurrentValue(StyledElement.DataContextProperty, control.DataContext);
            }

            // The handler unsubscribes even when the sender isn't a Control.
            rootControl.DataContextChanged -= Handler;
        }
    }

    private static void HandleSizeChanged(Control attached, AvaloniaPropertyChangedEventArgs args)
    {
        TransportControl(attached);
    }

    private static void HandleSmallChanged(Control attached, AvaloniaPropertyChangedEventArgs args)
    {
        TransportControl(attached);
    }

    private static void HandleMediumChanged(Control attached, AvaloniaPropertyChangedEventArgs args)
    {
        TransportControl(attached);
    }

    private static void HandleLargeChanged(Control attached, AvaloniaPropertyChangedEventArgs args)
    {
        TransportControl(attached);
    }

    private static void TransportControl(Control attached)
    {
        // Posting defers the move until the current property change has finished. Send priority
        // puts it ahead of other queued dispatcher work.
        Dispatcher.UIThread.Post(() =>
        {
            if (GetIsReattaching(attached))
            {
                return;
            }

            var parent = attached.Parent;
            // A null or None size yields a null target. The control is then removed from its
            // parent and added nowhere. For example, with Size Medium while the control sits in
            // panel A and the Medium host is panel B, it leaves A and joins B.
            var targetParent = GetParentFromSize(attached, GetSize(attached));
            if (parent == targetParent)
            {
                return;
            }

            SetIsReattaching(attached, true);

            // Remove from previous parent
            if (parent is Panel parentPanel)
            {
                parentPanel.Children.Remove(attached);
            }
            else if (parent is Decorator decorator)
            {
                decorator.Child = null;
            }
            else if (parent is ContentControl contentControl)
            {
                contentControl.Content = null;
            }

            // Add to new parent
            if (targetParent is Panel targetPanel)
            {
                targetPanel.Children.Add(attached);
            }
            else if (targetParent is Decorator targetDecorator)
            {
                targetDecorator.Child = attached;
            }
            else if (targetParent is ContentControl targetContent)
            {
                targetContent.Content = attached;
            }

            // Cleared once the move is done so later property changes can trigger new moves.
            SetIsReattaching(attached, false);
        }, DispatcherPriority.Send);
    }

    public static Control? GetSmall(Control obj)
    {
        return obj.GetValue(SmallProperty);
    }

    public static void SetSmall(Control obj, Control? value)
    {
        obj.SetValue(SmallProperty, value);
    }

    public static void SetMedium(Control obj, Control? value)
    {
        obj.SetValue(MediumProperty, value);
    }

    public static Control? GetMedium(Control obj)
    {
        return obj.GetValue(MediumProperty);
    }

    public static Control? GetLarge(Control obj)
    {
        return obj.GetValue(LargeProperty);
    }

    public static void SetLarge(Control obj, Control? value)
    {
        obj.SetValue(LargeProperty, value);
    }

    public static ResponsiveSize? GetSize(Control obj)
    {
        return obj.GetValue(SizeProperty);
    }

    public static void SetSize(Control obj, ResponsiveSize? value)
    {
        obj.SetValue(SizeProperty, value);
    }

    public static bool GetIsReattaching(Control obj)
    {
        return obj.GetValue(IsReattachingProperty);
    }

    public static void SetIsReattaching(Control obj, bool value)
    {
        obj.SetValue(IsReattachingProperty, value);
    }

    private static Control? GetParentFromSize(Control attached, ResponsiveSize? size)
    {
        // An enum value outside the four listed sizes throws ArgumentOutOfRangeException from
        // inside the posted move.
        return size switch
        {
            ResponsiveSize.None => null,
            ResponsiveSize.Small => GetSmall(attached),
            ResponsiveSize.Medium => GetMedium(attached),
            ResponsiveSize.Large => GetLarge(attached),
            null => null,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
