using Avalonia;
using Avalonia.Controls.Primitives;

namespace Belrirel.AvaloniaControls;

/// <summary>Header content showing lifetime stats.</summary>
public sealed partial class TeltetecLifetimeStatsHeader : TemplatedControl {

    /// <summary>
    /// The <see cref="CardlesPlayedProperty"/> avalonia property.
    /// </summary>
    public static readonly DirectProperty<TeltetecLifetimeStatsHeader, int> CardlesPlayedProperty = AvaloniaProperty.RegisterDirect<TeltetecLifetimeStatsHeader, int>(nameof(CardlesPlayed), _ => _.CardlesPlayed, (_i, _v) => _i.CardlesPlayed = _v);
    /// <summary>
    /// The <see cref="CurrentStreakProperty"/> avalonia property.
    /// </summary>
    public static readonly DirectProperty<TeltetecLifetimeStatsHeader, int> CurrentStreakProperty = AvaloniaProperty.RegisterDirect<TeltetecLifetimeStatsHeader, int>(nameof(CurrentStreak), _ => _.CurrentStreak, (_i, _v) => _i.CurrentStreak = _v);
    /// <summary>
    /// The <see cref="MaxStreakProperty"/> avalonia property.
    /// </summary>
    public static readonly DirectProperty<TeltetecLifetimeStatsHeader, int> MaxStreakProperty = AvaloniaProperty.RegisterDirect<TeltetecLifetimeStatsHeader, int>(nameof(MaxStreak), _ => _.MaxStreak, (_i, _v) => _i.MaxStreak = _v);
    /// <summary>
    /// The <see cref="PlayedPercentProperty"/> avalonia property.
    /// </summary>
    public static readonly DirectProperty<TeltetecLifetimeStatsHeader, double> PlayedPercentProperty = AvaloniaProperty.RegisterDirect<TeltetecLifetimeStatsHeader, double>(nameof(PlayedPercent), _ => _.PlayedPercent, (_i, _v) => _i.PlayedPercent = _v);
    /// <summary>
    /// The <see cref="AccuracyPercentProperty"/> avalonia property.
    /// </summary>
    public static readonly DirectProperty<TeltetecLifetimeStatsHeader, double> AccuracyPercentProperty = AvaloniaProperty.RegisterDirect<TeltetecLifetimeStatsHeader, double>(nameof(AccuracyPercent), _ => _.AccuracyPercent, (_i, _v) => _i.AccuracyPercent = _v);

}
