using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    /// <summary>
    /// Two-thumb slider selecting LowerSelectedValue..UpperSelectedValue between Minimum and
    /// Maximum; its look is the theme's RangeSlider control theme.
    /// </summary>
    public class RangeSlider : global::RangeSlider.Avalonia.Controls.RangeSlider
    {
    }

    /// <summary>
    /// The focus ring a slider thumb draws around its knob.
    /// </summary>
    public sealed class SliderHalo
    {
        public static readonly AttachedProperty<IBrush?> RingBrushProperty =
            AvaloniaProperty.RegisterAttached<SliderHalo, Thumb, IBrush?>("RingBrush");

        public static IBrush? GetRingBrush(Thumb thumb) => thumb.GetValue(RingBrushProperty);

        public static void SetRingBrush(Thumb thumb, IBrush? value) => thumb.SetValue(RingBrushProperty, value);
    }
}

namespace Belrirel.AvaloniaTheme.Primitives
{
    /// <summary>
    /// Lays out the range slider's bars and thumbs and turns thumb drags into values.
    /// </summary>
    public class RangeTrack : global::RangeSlider.Avalonia.Controls.Primitives.RangeTrack
    {
    }
}
