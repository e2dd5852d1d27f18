/*
 * Carries the values startup yields for the app: error-reporting DSN, environment, Supabase
 * endpoint and key, and optional server feature flags.
 */
namespace Belrirel.Ui.Features.Startup;

public record BootstrapContext
{
    public string? SentryDsn { get; init; }

    public required string Environment { get; init; }

    public required string SupabaseUrl { get; init; }

    public required string SupabaseAnonKey { get; init; }

    public IReadOnlyDictionary<string, bool>? ServerFeatureFlags { get; init; }

    /// <summary>
    /// Builds a new instance on every read, and leaves the feature flags null.
    /// </summary>
    public static BootstrapContext Default => new()
    {
        SentryDsn = "SENTRY_DSN_PLACEHOLDER",
        Environment = "Production",
        SupabaseUrl = "https://platform.example",
        SupabaseAnonKey = "SUPABASE_ANON_KEY_PLACEHOLDER"
    };
}
