/*
 * Positions a control on a Canvas by its center instead of its top-left corner. Setting CenterX or
 * CenterY hooks the control's SizeChanged event and turns the center into Canvas.Left or
 * Canvas.Top by subtracting half the current width or height. Every later resize repeats that
 * step, so the center stays put as the control grows or shrinks.
 */
namespace Belrirel.AvaloniaControls
{
    using Avalonia;
    using Avalonia.Controls;

    /// <summary>
    /// Provides strictly typed center-point positioning via Canvas Attached Behavior.
    /// </summary>
    public static class CanvasPosition
    {
        public static readonly AttachedProperty<double?> CenterXProperty =
            AvaloniaProperty.RegisterAttached<Canvas, Control, double?>("CenterX", null);

        public static readonly AttachedProperty<double?> CenterYProperty =
            AvaloniaProperty.RegisterAttached<Canvas, Control, double?>("CenterY", null);

        public static void SetCenterX(Control obj, double? value) => obj.SetValue(CenterXProperty, value);
        public static double? GetCenterX(Control obj) => obj.GetValue(CenterXProperty);

        public static void SetCenterY(Control obj, double? value) => obj.SetValue(CenterYProperty, value);
        public static double? GetCenterY(Control obj) => obj.GetValue(CenterYProperty);

        static CanvasPosition()
        {
            CenterXProperty.Changed.Subscribe(OnCenterChanged);
            CenterYProperty.Changed.Subscribe(OnCenterChanged);
        }

        private static void OnCenterChanged(AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Sender is Control element)
            {
                // Removing before adding keeps exactly one SizeChanged handler when both CenterX
                // and CenterY are set, or when a value changes repeatedly.
                element.SizeChanged -= OnElementSizeChanged;
                element.SizeChanged += OnElementSizeChanged;

                UpdatePosition(element);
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
            var bounds = element.Bounds;
            // Before the first layout pass the bounds are zero, so nothing is written yet; the
            // SizeChanged handler applies the position once a real size exists.
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            var cx = GetCenterX(element);
            var cy = GetCenterY(element);

            if (cx.HasValue)
            {
                // Example: a CenterX of 100 with a width of 40 gives a Left of 60.
                Canvas.SetLeft(element, cx.Value - (bounds.Width / 2));
            }

            if (cy.HasValue)
            {
                Canvas.SetTop(element, cy.Value - (bounds.Height / 2));
            }
        }
    }
}
