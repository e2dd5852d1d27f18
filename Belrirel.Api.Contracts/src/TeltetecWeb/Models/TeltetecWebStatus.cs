namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>Current status information for a Teltetec instance.</summary>
public class TeltetecWebStatus
{
    /// <summary>Index of the hand the user is currently on (0-based).</summary>
    public int CurrentHandNumber { get; set; }

    /// <summary>Total number of hands in the teltetec.</summary>
    public int TotalHands { get; set; }

    /// <summary>
    /// Array of scores for all completed hands. Length equals hands completed so far ("hands played").
    /// Array index (0-based) corresponds to hand index. Null indicates an unscored hand; a number between 0-1 is a scored hand.
    /// </summary>
    public List<double?> Scores { get; set; } = [];

    /// <summary>Array of ratings for all completed hands. Length equals hands completed so far ("hands played").</summary>
    public List<string> Ratings { get; set; } = [];
}
