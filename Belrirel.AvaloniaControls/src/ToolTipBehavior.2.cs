using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using System;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Opens a control's tip on tap, as a ToolTip or, when _preferToolTip is false, as a shared Flyout.
/// </summary>
public static class ToolTipBehavior
{
    public static readonly AttachedProperty<bool> ShowWhenTappedProperty =
        AvaloniaProperty.RegisterAttached<TextBlock, TextBlock, bool>(
            "ShowWhenTapped", false);

    public static void SetShowWhenTapped(TextBlock obj, bool value) => obj.SetValue(ShowWhenTappedProperty, value);
    public static bool GetShowWhenTapped(TextBlock obj) => obj.GetValue(ShowWhenTappedProperty);

    /// <summary>
    /// Always true in the shown code, so the Flyout path runs only if this value changes.
    /// </summary>
    private static bool _preferToolTip = true;
    /// <summary>
    /// Only one ToolTip is open at a time; this tracks it so the next tap can close it.
    /// </summary>
    private static Control? _currentToolTipControl = null;

    /// <summary>
    /// One Flyout instance is shared by every target, so showing it elsewhere replaces its content.
    /// </summary>
    private static Flyout _toolTipFlyout = new Flyout();

    static ToolTipBehavior()
    {
        ShowWhenTappedProperty.Changed.AddClassHandler<Control>((sender, args) => OnShowWhenTapped(sender, args));
    }

    /// <summary>
    /// Handles attaching and detaching the tapped event handler
    /// when the attached property is set.
    /// </summary>
    private static void OnShowWhenTapped(Control sender, AvaloniaPropertyChangedEventArgs e)
    {
        object? newValue = e.NewValue;
        if (newValue is bool isEnabled && isEnabled)
        {
            // Attach the tapped event on the target control.
            sender.Tapped += TargetControlTapped;
        }
        else
        {
            // Remove the tapped event if disabled.
            sender.Tapped -= TargetControlTapped;
        }
    }

    /// <summary>
    /// This method gets invoked when the targeted control is tapped.
    /// It opens the ToolTip or the Flyout for the control.
    /// </summary>
    private static void TargetControlTapped(object? sender, TappedEventArgs e)
    {
        if (sender is not Control targetControl)
            return;

        // Use the ToolTip when preferred, otherwise the Flyout.
        if (_preferToolTip)
        {
            ShowToolTipFor(targetControl);
        }
        else
        {
            ShowFlyoutToolTipFor(targetControl);
        }
        // Marking the tap handled stops it from reaching the root handler, which would close the
        // tip just opened.
        e.Handled = true; // Prevent further propagation.
    }

    /// <summary>
    /// This method is attached to the Window (i.e. root) via an AddHandler.
    /// It is called when any tap occurs on the TopLevel and closes the open ToolTip.
    /// </summary>
    private static void OnRootTapped(object? sender, TappedEventArgs e)
    {
        // Only handle taps raised on the TopLevel.
        if (sender is not TopLevel)
            return;

        // Close the currently open ToolTip on any tap.
        if (_currentToolTipControl != null)
        {
            // The field is not cleared here; ShowToolTipFor resets it when the next tip opens.
            CloseToolTipFor(_currentToolTipControl);
        }
    }

    /// <summary>
    /// Opens the ToolTip for the given control and
    /// attaches a handler to the root to catch taps outside.
    /// </summary>
    private static void ShowToolTipFor(Control control)
    {
        // Close any already open ToolTip.
        if (_currentToolTipControl != null)
        {
            CloseToolTipFor(_currentToolTipControl);
            _currentToolTipControl = null;
        }

        control.SetValue(ToolTip.IsOpenProperty, true);
        _currentToolTipControl = control;

        // Attach a handler on the TopLevel (Window) to catch subsequent taps.
        if (control.GetVisualRoot() is TopLevel root)
        {
            // handledEventsToo lets taps that other controls mark handled still close the tip.
            root.AddHandler(InputElement.TappedEvent,
                OnRootTapped,
                RoutingStrategies.Bubble,
                handledEventsToo: true);
        }
    }

    /// <summary>
    /// Closes the ToolTip for the given control and removes the handler from the root.
    /// </summary>
    private static void CloseToolTipFor(Control control)
    {
        control.SetValue(ToolTip.IsOpenProperty, false);
        // If the control has left the visual tree by now, the root handler cannot be found and
        // stays attached.
        if (control.GetVisualRoot() is TopLevel root)
        {
            root.RemoveHandler(InputElement.TappedEvent, OnRootTapped);
        }
    }

    /// <summary>
    /// Shows the ToolTip content of the given control in a Flyout.
    /// </summary>
    private static void ShowFlyoutToolTipFor(Control control)
    {
        var toolTipContent = ToolTip.GetTip(control);
        if (toolTipContent == null)
            return;

        _toolTipFlyout.Content = toolTipContent;
        _toolTipFlyout.ShowAt(control);
        // The handler is added on every show and removed on close, so it stays attached at most
        // once between closes.
        _toolTipFlyout.Closed += OnToolTipFlyoutClosed;
    }

    internal static void OnToolTipFlyoutClosed(object? sender, EventArgs e)
    {
        // Clearing the content releases the tip so it can be shown again under another control.
        _toolTipFlyout.Content = null;
        _toolTipFlyout.Closed -= OnToolTipFlyoutClosed;
    }
}
