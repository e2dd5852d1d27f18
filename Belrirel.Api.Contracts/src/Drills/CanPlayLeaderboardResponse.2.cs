namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response containing whether the user can play a specific leaderboard.
/// </summary>
/// <param name="CanPlay">Whether the user meets all requirements to play this leaderboard</param>
/// <param name="Requirement">The minimum amount required (hands played or hours trained), null if not requirement-based</param>
/// <param name="CurrentProgress">The user's current progress towards the requirement</param>
/// <param name="RequirementType">The type of requirement (0 = none, 1 = hands, 2 = hours)</param>
public record CanPlayLeaderboardResponse(bool CanPlay, int? Requirement, int CurrentProgress = 0, int RequirementType = 0);
