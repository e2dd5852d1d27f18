namespace Belrirel.Ui.Shared;

/// <summary>
/// Helpers for <see cref="ReleaseAudience"/> values.
/// </summary>
public static class ReleaseAudienceExtensions
{
    /// <summary>Lowercase slug of the audience name.</summary>
    public static string ToSlug(this ReleaseAudience audience) => audience.ToString().ToLowerInvariant();

    /// <summary>True for stable release-channel audiences.</summary>
    public static bool IsProduction(this ReleaseAudience audience) => audience == ReleaseAudience.Stable;
}
