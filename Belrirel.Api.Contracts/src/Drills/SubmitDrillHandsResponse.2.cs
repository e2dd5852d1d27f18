namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response model for drill hand submission
/// </summary>
public class SubmitDrillHandsResponse
{
    /// <summary>
    /// Defaults to false, so only an explicit true signals acceptance.
    /// </summary>
    public bool Success { get; set; }
    public int HandsSubmitted { get; set; }
    public string? Message { get; set; }
}
