namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// Local feature-flag values that win over the server's, keyed by flag key.
/// </summary>
public class FeatureFlagOverrides
{
    public Dictionary<string, bool> Overrides { get; set; } = new();
}
