using Belrirel.Ui.Shared.UserConfiguration;

namespace Belrirel.Ui.Shared.FeatureFlags;

/// <summary>
/// Answers whether a feature flag is on: a local override in the user settings wins, then the
/// flags the server sent; a flag known to neither is off.
/// </summary>
public class FeatureFlagService
{
    private IReadOnlyDictionary<string, bool> _serverFlags = new Dictionary<string, bool>();

    public void SetServerFlags(IReadOnlyDictionary<string, bool> serverFlags)
    {
        _serverFlags = serverFlags;
    }

    public bool IsEnabled(string key)
    {
        if (UserConfig.Settings?.FeatureFlags.Overrides.TryGetValue(key, out var overridden) == true)
        {
            return overridden;
        }

        return _serverFlags.TryGetValue(key, out var enabled) && enabled;
    }
}
