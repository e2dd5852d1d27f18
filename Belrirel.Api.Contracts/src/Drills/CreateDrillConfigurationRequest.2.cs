using System;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Drills.Models;
using Poker.Core.Drills;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Request to create a drill configuration.
/// </summary>
/// <param name="Name">The user's personal quiz name.</param>
/// <param name="Topic">Human-readable topic (e.g., "Preflop trainer", "BTN vs BB", etc.).</param>
/// <param name="GameFormat">The game format (e.g., Fixed Stack).</param>
/// <param name="EffectiveStackBb">The resolved effective stack size in BB to use for simulations.</param>
/// <param name="Base">Preflop base scenario definitions (null, "Single raised", or "3 bet").</param>
/// <param name="Specifics">Optional quiz-level specifics (e.g., 3-bet vs open).</param>
/// <param name="IpPosition">In-Position player's position (nullable).</param>
/// <param name="IpArchetype">Hand archetype for IP player (nullable).</param>
/// <param name="OopPosition">Out-of-Position player's position (nullable).</param>
/// <param name="OopArchetype">Hand archetype for OOP player (nullable).</param>
/// <param name="IpRangeTight">Exact tight IP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="OopRangeTight">Exact tight OOP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="IpRangeLoose">Exact loose IP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="OopRangeLoose">Exact loose OOP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="FixedPreset">Fixed preset ranges (RFI Open, MDF+Rake 3-bet, Short-stack jam, Active qualifier jam).</param>
public sealed record CreateDrillConfigurationRequest(
    [property: StringLength(60, MinimumLength = 5)] string Name,
    [property: StringLength(60, MinimumLength = 5)] string Topic,
    GameFormatType GameFormat,
    [property: Range(5, 500)] float EffectiveStackBb,
    string? Base = null,
    QuizSpecificsDto? Specifics = null,
    PositionType? IpPosition = null,
    HandArchetypeType? IpArchetype = null,
    PositionType? OopPosition = null,
    HandArchetypeType? OopArchetype = null,
    (Guid simId, string board)? IpRangeTight = null,
    (Guid simId, string board)? OopRangeTight = null,
    (Guid simId, string board)? IpRangeLoose = null,
    (Guid simId, string board)? OopRangeLoose = null,
    FixedPresetType? FixedPreset = null
)
    : RequestBase;
