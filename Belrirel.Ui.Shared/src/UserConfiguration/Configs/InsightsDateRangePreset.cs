/*
 * Insights date range presets, each with a DataAnnotations display label; AllTime is 0 and
 * therefore the default value.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public enum InsightsDateRangePreset
{
    /// <summary>
    /// Explicit numbers keep each preset's value fixed if members are reordered.
    /// </summary>
    [Display(Name = "All time")]
    AllTime = 0,

    [Display(Name = "Last 7 days")]
    Last7Days = 1,

    [Display(Name = "Last 14 days")]
    Last14Days = 2,

    [Display(Name = "Last 30 days")]
    Last30Days = 3,

    [Display(Name = "This month")]
    ThisMonth = 4,

    [Display(Name = "Last 3 months")]
    Last3Months = 5,

    [Display(Name = "This year")]
    ThisYear = 6,

    [Display(Name = "Custom")]
    Custom = 7
}
