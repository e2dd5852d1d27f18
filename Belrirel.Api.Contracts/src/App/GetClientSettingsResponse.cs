using System.Collections.Generic;

namespace Belrirel.Api.Contracts.App;

/// <summary>
/// A key may map to null; the default is an empty map.
/// </summary>
public sealed class GetClientSettingsResponse
{
    /// <summary>
    /// Server-owned client configuration values. The contents are intentionally client specific.
    /// </summary>
    public Dictionary<string, string?> Values { get; init; } = [];
}
