/*
 * Moves a control into one of up to three host containers, chosen by a responsive size. The Small,
 * Medium and Large attached properties name the candidate hosts, and Size selects one of them. A
 * change to any of these four posts a transport to the UI thread; it looks up the selected host
 * and reparents the control through Place. IsReattaching marks a move in progress so that a nested
 * transport does nothing. WireDataContextToResource separately hands a root control's DataContext
 * to a control stored in its resources.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Belrirel.AvaloniaTheme.Responsive;
using System;

namespace Belrirel.AvaloniaControls;

public sealed class Transporter : AvaloniaObject
{
    public static readonly AttachedProperty<Control?> SmallProperty =
        AvaloniaProperty.RegisterAttached<Transporter, Control, Control?>("Small");

    public static readonly AttachedProperty<Control?> MediumProperty =
        AvaloniaProperty.RegisterAttached<Transporter, Control, Control?>("Medium");

    public static readonly AttachedProperty<Control?> LargeProperty =
        AvaloniaProperty.RegisterAttached<Transporter, Control, Control?>("Large");

    public static readonly AttachedProperty<ResponsiveSize?> SizeProperty =
        AvaloniaProperty.RegisterAttached<Transporter, Control, ResponsiveSize?>("Size");

    public static readonly AttachedProperty<bool> IsReattachingProperty =
        AvaloniaProperty.RegisterAttached<Transporter, Control, bool>("IsReattaching");

    /// <summary>
    /// Class handlers run for every Control whose value of these properties changes, and all four
    /// handlers lead to TransportControl.
    /// </summary>
    static Transporter()
    {
        SizeProperty.Changed.AddClassHandler<Control>(HandleSizeChanged);

        SmallProperty.Changed.AddClassHandler<Control>(HandleSmallChanged);
        MediumProperty.Changed.AddClassHandler<Control>(HandleMediumChanged);
        LargeProperty.Changed.AddClassHandler<Control>(HandleLargeChanged);
    }

    public static Control WireDataContextToResource(Control rootControl, string resourceName)
    {
        // A resource that is not a Control raises ArgumentException.
        if (rootControl.Resources[resourceName] is not Control resourceControl)
        {
            throw new ArgumentException($"Resource key '{resourceName}' was not a '{nameof(Control)}'");
        }

        if (rootControl.DataContext != null)
        {
            resourceControl.SetCurrentValue(StyledElement.DataContextProperty, rootControl.DataContext);
        }
        else
        {
            // With no DataContext yet, the resource waits for the first DataContextChanged on the
            // root. It copies the root's new value, then unsubscribes, so later changes are not
            // followed.
            EventHandler? handler = null;
            handler = (sender, e) =>
            {
                if (sender is Control control)
                {
                    resourceControl.SetCurrentValue(StyledElement.DataContextProperty, control.DataContext);
                }

                rootControl.DataContextChanged -= handler;
            };
            rootControl.DataContextChanged += handler;
        }

        return resourceControl;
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

    /// <summary>
    /// This is not an attached dependency property change, since the
    /// needed change happens outside of the window - setting this property
    /// to a size won't automatically move the child to that size.
    /// </summary>
    public static void Place(Control child, Control host)
    {
        StyledElement? parent = child.Parent;

        if (parent == host)
        {
            return;
        }

        // Only Panel, Decorator and ContentControl parents are detached here.
        if (parent is Panel parentPanel)
        {
            parentPanel.Children.Remove(child);
        }
        else if (parent is Decorator parentDecorator)
        {
            parentDecorator.Child = null;
        }
        else if (parent is ContentControl parentContentControl)
        {
            parentContentControl.Content = null;
        }

        // Only these three host kinds receive the child. A null host matches none of them, so the
        // child is only detached.
        if (host is Panel hostPanel)
        {
            hostPanel.Children.Add(child);
        }
        else if (host is Decorator hostDecorator)
        {
            hostDecorator.Child = child;
        }
        else if (host is ContentControl hostContentControl)
        {
            hostContentControl.Content = child;
        }
    }

    private static void TransportControl(Control attached)
    {
        // Posting defers the move until the current property change has been handled. Send is the
        // highest dispatcher priority, so the move runs ahead of other queued work.
        Dispatcher.UIThread.Post(() =>
        {
            // If a move for this control is already under way, this request is skipped.
            if (GetIsReattaching(attached)) return;

            // A null or None size yields a null host. If the control has a parent, Place then only
            // detaches it.
            Control? host = GetHost(attached, GetSize(attached));

            if (attached.Parent == host)
            {
                return;
            }

            // The flag stays set during Place, so property changes raised while reparenting do not
            // start another move.
            SetIsReattaching(attached, true);
            Place(attached, host!);
            SetIsReattaching(attached, false);
        }, DispatcherPriority.Send);
    }

    private static Control? GetHost(Control attached, ResponsiveSize? size)
    {
        // Values outside the listed enum members throw ArgumentOutOfRangeException.
        return size switch
        {
            null => null,
            ResponsiveSize.None => null,
            ResponsiveSize.Small => GetSmall(attached),
            ResponsiveSize.Medium => GetMedium(attached),
            ResponsiveSize.Large => GetLarge(attached),
            _ => throw new ArgumentOutOfRangeException(nameof(size), size, null)
        };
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
}
