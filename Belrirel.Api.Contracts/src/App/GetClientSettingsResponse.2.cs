/*
 * Client settings response with no members; it serializes to an empty JSON object.
 */
namespace Belrirel.Api.Contracts.App;

public class GetClientSettingsResponse
{
}
