/*
 * One ranked row of a leaderboard: the player's id, name and optional avatar, position, hand and
 * correct-answer counts, elapsed time and timestamp. Optional scores and submission metadata
 * follow.
 */
using System;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills.Models;

public class LeaderboardPlayer
{
    public string PlayerId { get; set; } = null!;
    public string PlayerUsername { get; set; } = null!;
    public string? PlayerAvatar { get; set; }
    public int Position { get; set; }
    public double TimeElapsed { get; set; }
    public int NumHands { get; set; }
    public int NumCorrect { get; set; }
    public DateTime CreatedTimestamp { get; set; }
    /// <summary>
    /// Accuracy and SpeedFactor are nullable, so a row can leave either score out.
    /// </summary>
    public double? Accuracy { get; set; }
    public double? SpeedFactor { get; set; }
    // Optional submission metadata to support gating human-only submissions
    public string? SubmissionJson { get; set; }
    public string? MouseMovements { get; set; }
    public List<string>? SuspectedBotFingerprints { get; set; }
}
