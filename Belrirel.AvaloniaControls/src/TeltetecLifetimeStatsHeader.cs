/*
 * A templated control that holds lifetime statistics as styled properties and derives two
 * percentages from them as read-only direct properties. Handlers registered in the static
 * constructor recompute PlayedPercent when CardlesPlayed or TotalCardles changes, and
 * AccuracyPercent when AverageScore changes. CurrentStreak and MaxStreak pass straight through to
 * the template with no derived value. The derived values are recomputed only on change, so until a
 * source property is first set they keep their default of 0.
 */
using Avalonia;
using Avalonia.Controls.Primitives;

using System.ComponentModel;

namespace Belrirel.AvaloniaControls;

public class TeltetecLifetimeStatsHeader : TemplatedControl
{
    public static readonly StyledProperty<int> CardlesPlayedProperty =
       AvaloniaProperty.Register<TeltetecLifetimeStatsHeader, int>(nameof(CardlesPlayed));

    public static readonly StyledProperty<int> TotalCardlesProperty =
       AvaloniaProperty.Register<TeltetecLifetimeStatsHeader, int>(nameof(TotalCardles));

    public static readonly StyledProperty<double> AverageScoreProperty =
       AvaloniaProperty.Register<TeltetecLifetimeStatsHeader, double>(nameof(AverageScore));

    public static readonly StyledProperty<int> CurrentStreakProperty =
       AvaloniaProperty.Register<TeltetecLifetimeStatsHeader, int>(nameof(CurrentStreak));

    public static readonly StyledProperty<int> MaxStreakProperty =
       AvaloniaProperty.Register<TeltetecLifetimeStatsHeader, int>(nameof(MaxStreak));

    /// <summary>
    /// A direct property with a private setter, so only this class can write it; SetAndRaise raises
    /// the change notification that template bindings rely on.
    /// </summary>
    public static readonly DirectProperty<TeltetecLifetimeStatsHeader, double> PlayedPercentProperty =
       AvaloniaProperty.RegisterDirect<TeltetecLifetimeStatsHeader, double>(
          nameof(PlayedPercent), o => o.PlayedPercent);

    /// <summary>
    /// Backing field for PlayedPercent, written only through SetAndRaise.
    /// </summary>
    private double _playedPercent;

    public static readonly DirectProperty<TeltetecLifetimeStatsHeader, double> AccuracyPercentProperty =
       AvaloniaProperty.RegisterDirect<TeltetecLifetimeStatsHeader, double>(
          nameof(AccuracyPercent), o => o.AccuracyPercent);

    private double _accuracyPercent;

    [Bindable(true, BindingDirection.OneWay)]
    public int CardlesPlayed
    {
        get => GetValue(CardlesPlayedProperty);
        set => SetValue(CardlesPlayedProperty, value);
    }

    [Bindable(true, BindingDirection.OneWay)]
    public int TotalCardles
    {
        get => GetValue(TotalCardlesProperty);
        set => SetValue(TotalCardlesProperty, value);
    }

    [Bindable(true, BindingDirection.OneWay)]
    public double AverageScore
    {
        get => GetValue(AverageScoreProperty);
        set => SetValue(AverageScoreProperty, value);
    }

    [Bindable(true, BindingDirection.OneWay)]
    public int CurrentStreak
    {
        get => GetValue(CurrentStreakProperty);
        set => SetValue(CurrentStreakProperty, value);
    }

    [Bindable(true, BindingDirection.OneWay)]
    public int MaxStreak
    {
        get => GetValue(MaxStreakProperty);
        set => SetValue(MaxStreakProperty, value);
    }

    [Bindable(true, BindingDirection.OneWay)]
    public double PlayedPercent
    {
        get => _playedPercent;
        private set => SetAndRaise(PlayedPercentProperty, ref _playedPercent, value);
    }

    [Bindable(true, BindingDirection.OneWay)]
    public double AccuracyPercent
    {
        get => _accuracyPercent;
        private set => SetAndRaise(AccuracyPercentProperty, ref _accuracyPercent, value);
    }

    /// <summary>
    /// Class handlers registered here run for every instance, so no per-instance subscription or
    /// unsubscription is needed.
    /// </summary>
    static TeltetecLifetimeStatsHeader()
    {
        CardlesPlayedProperty.Changed.AddClassHandler<TeltetecLifetimeStatsHeader>(
           (header, _) => header.UpdatePlayed());
        TotalCardlesProperty.Changed.AddClassHandler<TeltetecLifetimeStatsHeader>(
           (header, _) => header.UpdatePlayed());
        AverageScoreProperty.Changed.AddClassHandler<TeltetecLifetimeStatsHeader>(
           (header, _) => header.UpdateAverageScore());
    }

    /// <summary>
    /// The cast to double comes before the division, so 7 of 20 gives 0.35 * 100 = 35 rather than
    /// integer 0. The zero check returns 0 instead of the NaN or Infinity a double division by zero
    /// would give. No clamping is applied, so more played than total yields over 100.
    /// </summary>
    private void UpdatePlayed() =>
       PlayedPercent = TotalCardles == 0 ? 0 : (double)CardlesPlayed / TotalCardles * 100;

    /// <summary>
    /// AverageScore is scaled as a fraction, so 0.82 becomes 82. Values outside 0 to 1 pass through
    /// unclamped.
    /// </summary>
    private void UpdateAverageScore() =>
       AccuracyPercent = AverageScore * 100;
}
