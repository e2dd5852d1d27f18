/*
 * Client settings; the required init properties must be set at creation, while SentryDsn may stay
 * null.
 */
namespace Belrirel.Api.Contracts.App;

public class GetClientSettingsResponse
{
    public required string SupabaseUrl { get; init; }
    public required string SupabaseAnonKey { get; init; }
    public required string Environment { get; init; }
    public string? SentryDsn { get; init; }
}
