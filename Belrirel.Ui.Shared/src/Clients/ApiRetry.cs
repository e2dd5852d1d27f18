namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Retry behaviour for an HttpClient-based API client.
/// </summary>
public enum ApiRetry
{
    /// <summary>
    /// Zero value, so an unset ApiRetry selects Default.
    /// </summary>
    Default,
    None,
}
