/*
 * Attached nullable CenterX and CenterY properties let a control be placed on a Canvas by its
 * center point. Setting either one hooks the control's SizeChanged event and converts the center
 * into Canvas.Left and Canvas.Top by subtracting half the rendered width and height, recomputing
 * whenever the size changes.
 */
using Avalonia;
using Avalonia.Controls;
using System;

namespace Belrirel.AvaloniaControls
{
    public static class CanvasPosition
    {
        public static readonly AttachedProperty<double?> CenterXProperty =
            AvaloniaProperty.RegisterAttached<Canvas, Control, double?>("CenterX");

        public static readonly AttachedProperty<double?> CenterYProperty =
            AvaloniaProperty.RegisterAttached<Canvas, Control, double?>("CenterY");

        public static void SetCenterX(Control obj, double? value) =>
            obj.SetValue(CenterXProperty, value);

        public static double? GetCenterX(Control obj) =>
            obj.GetValue(CenterXProperty);

        public static void SetCenterY(Control obj, double? value) =>
            obj.SetValue(CenterYProperty, value);

        public static double? GetCenterY(Control obj) =>
            obj.GetValue(CenterYProperty);

        static CanvasPosition()
        {
            CenterXProperty.Changed.Subscribe(OnCenterChanged);
            CenterYProperty.Changed.Subscribe(OnCenterChanged);
        }

        private static void OnCenterChanged(AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Sender is Control control)
            {
                // Removing before adding keeps a single handler when both properties are set or
                // one changes repeatedly.
                control.SizeChanged -= OnElementSizeChanged;
                control.SizeChanged += OnElementSizeChanged;

                UpdatePosition(control);
            }
        }

        private static void OnElementSizeChanged(object? sender, SizeChangedEventArgs e)
        {
            if (sender is Control element)
            {
                UpdatePosition(element);
            }
        }

        private static void UpdatePosition(Control element)
        {
            // Before layout gives a nonzero size, nothing is set; the SizeChanged handler repeats
            // this once the control is measured.
            if (element.Bounds is { Width: > 0, Height: > 0 })
            {
                var centerX = GetCenterX(element);
                var centerY = GetCenterY(element);

                if (centerX.HasValue)
                {
                    // E.g. CenterX 100 and width 40 give Left 80; a null center leaves the
                    // matching offset untouched.
                    Canvas.SetLeft(element, centerX.Value - element.Bounds.Width / 2);
                }

                if (centerY.HasValue)
                {
                    Canvas.SetTop(element, centerY.Value - element.Bounds.Height / 2);
                }
            }
        }
    }
}
