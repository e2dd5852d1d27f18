using System;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Drills.Models;
using Poker.Core.Drills;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Request to update a drill configuration's personal quiz name.
/// </summary>
/// <param name="Name">The updated personal quiz name.</param>
/// <param name="Topic">The updated topic.</param>
/// <param name="GameFormat">The game format used when resolving configurations into equities.</param>
/// <param name="EffectiveStackBb">The resolved effective stack size in BB used when resolving equities.</param>
/// <param name="IpPosition">In-Position player's position (nullable).</param>
/// <param name="IpArchetype">Hand archetype for IP player (nullable).</param>
/// <param name="OopPosition">Out-of-Position player's position (nullable).</param>
/// <param name="OopArchetype">Hand archetype for OOP player (nullable).</param>
/// <param name="IpRangeTight">Exact tight IP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="OopRangeTight">Exact tight OOP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="IpRangeLoose">Exact loose IP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="OopRangeLoose">Exact loose OOP range (all aggressive split types). Null when Composite is not used.</param>
/// <param name="FixedPreset">Fixed preset ranges - takes priority over Composite if populated.</param>
public sealed record UpdateDrillConfigurationRequest(
    [property: StringLength(60, MinimumLength = 5)] string Name,
    [property: StringLength(60, MinimumLength = 5)] string Topic,
    GameFormatType GameFormat,
    [property: Range(5, 500)] float EffectiveStackBb,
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
