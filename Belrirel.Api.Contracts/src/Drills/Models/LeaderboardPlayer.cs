using System;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills.Models;

/// <summary>
/// One leaderboard row. Ties share a rank, so sorting by Rank alone does not give a unique order.
/// </summary>
public sealed class LeaderboardPlayer
{
    [Required]
    public Guid AccountId { get; init; }

    /// <summary>
    /// Effective 1-based rank used for display and presentation. Ties share the same rank.
    /// </summary>
    [Required]
    public int Rank { get; init; }

    [Required]
    public string Username { get; init; } = null!;

    /// <summary>
    /// The only optional member here; clients must handle a row that has no avatar.
    /// </summary>
    public Guid? AvatarId { get; init; }

    /// <summary>
    /// Weighted score metric used to rank players.
    /// For general skill leaderboards, 0-100 scale with 100 being the best, representing MSE percentile.
    /// For breakpoint challenges, this is the normalized judging score: 0 when the depth/session denominator term is zero.
    /// </summary>
    [Required]
    public float DisplayScore { get; init; }

    /// <summary>
    /// Count of graded (non-error) hands used to build this player's score.
    /// </summary>
    [Required]
    public int HandCount { get; init; }

    /// <summary>
    /// Effective score weight used during weighted MSE score generation.
    /// </summary>
    [Required]
    public float UsedWeight { get; init; }
}
