using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

/// <summary>
/// The API server the app talks to. ApiEndpoints holds the named environments (keyed by their
/// ApiEnvironment name) and any custom servers the user added; BaseUri is the one in use.
/// </summary>
public partial class ServerSettings : ObservableObject
{
    public static readonly Uri ProductionUri = new("https://api.trainer.example/");
    public static readonly Uri StagingUri = new("https://staging.api.trainer.example/");
    public static readonly Uri LocalUri = new("http://localhost:5000/");

    [ObservableProperty] public partial Uri BaseUri { get; set; } = ProductionUri;

    /// <summary>
    /// Null when no CMS origin is configured.
    /// </summary>
    [ObservableProperty] public partial Uri? CmsBaseUri { get; set; }

    /// <summary>
    /// Where analytics traces go (an Application Insights ingestion endpoint). Null keeps the
    /// endpoint built into the app.
    /// </summary>
    [ObservableProperty] public partial Uri? TelemetryIngestionUri { get; set; }

    public Dictionary<string, Uri> ApiEndpoints { get; set; } = new();

    public bool IsProduction => BaseUri == ProductionUri;

    public void ResetToProduction() => BaseUri = ProductionUri;

    /// <summary>
    /// Puts the named environments back at this build's addresses; custom servers are kept.
    /// </summary>
    public void MergeDefaultEndpoints()
    {
        ApiEndpoints[nameof(ApiEnvironment.Production)] = ProductionUri;
        ApiEndpoints[nameof(ApiEnvironment.Staging)] = StagingUri;
        ApiEndpoints[nameof(ApiEnvironment.Local)] = LocalUri;
    }
}
