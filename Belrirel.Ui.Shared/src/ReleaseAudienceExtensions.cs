namespace Belrirel.Ui.Shared;

/// <summary>
/// Extensions on <see cref="ReleaseAudience"/>.
/// </summary>
public static class ReleaseAudienceExtensions
{
    /// <summary>Lower-case slug used in DB filenames and route folders.</summary>
    public static string ToSlug(this ReleaseAudience audience)
        => audience.ToString().ToLowerInvariant();

    /// <summary>True iff this build/asset should write to the user's canonical production DB.</summary>
    public static bool IsProduction(this ReleaseAudience audience)
        => audience == ReleaseAudience.Stable;
}
