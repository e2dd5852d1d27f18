/*
 * Gives the client its Supabase URL, anonymous key and environment name, all required at creation,
 * plus an optional crash-reporting DSN.
 */
namespace Belrirel.Api.Contracts.App;

public class GetClientSettingsResponse
{
    public required string SupabaseUrl { get; init; }
    public required string SupabaseAnonKey { get; init; }
    public required string Environment { get; init; }

    // Crash reporting
    public string? SentryDsn { get; init; }
}
