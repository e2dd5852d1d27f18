using System.Runtime.Versioning;
using Belrirel.Ui.Shared.Utilities;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Browser-based account marker that stores the current user ID in browser storage.
/// Used for WebAssembly platforms to verify account consistency.
/// </summary>
[SupportedOSPlatform("browser")]
public class BrowserAccountMarker : ILocalAccountMarker
{
    private const string AccountKey = "drill_data_account";

    public Task<string?> GetAsync(CancellationToken ct = default)
    {
        var value = GetStorageItem(AccountKey);
        // An empty stored value counts as no account, so callers only ever see null or a non-empty
        // ID.
        return Task.FromResult(string.IsNullOrEmpty(value) ? null : value);
    }

    public Task SetAsync(string userId, CancellationToken ct = default)
    {
        SetStorageItem(AccountKey, userId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Virtual so a derived class can replace the browser storage access.
    /// </summary>
    protected virtual string? GetStorageItem(string key) => BrowserStorage.GetItem(key);
    protected virtual void SetStorageItem(string key, string value) => BrowserStorage.SetItem(key, value);
}
