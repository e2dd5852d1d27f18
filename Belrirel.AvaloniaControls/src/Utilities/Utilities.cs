/*
 * Shared enums for alpha handling and tone blending strategies, plus StrategyThresholds with
 * frequency cutoffs of 0.03 and 0.001.
 */
using Avalonia;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls.Utilities;

public enum AlphaHandling
{
    Opaque,
    Primary,
    Blend,
}

public static class StrategyThresholds
{
    public const double LowFrequency = 0.03;
    public const double LineNeverTaken = 0.001;
}

public enum ToneStrategy
{
    Opacity,
    MixHsl,
    MixLightness,
    MixLightnessPreserve,
    MixLightnessAndSaturation,
}
