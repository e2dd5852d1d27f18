using DrillType = Belrirel.Core.Drills.Models.DrillType;
using Belrirel.Ui.Data.Models.Drills;

namespace Belrirel.Ui.Features.Drills.Messages;

/// <summary>
/// Message sent when the user completes a drill.
/// </summary>
public record DrillCompletedMessage
{
    /// <summary>The configuration the drill ran with.</summary>
    public required DrillConfiguration Configuration { get; init; }

    /// <summary>The score reached in the drill.</summary>
    public required float Score { get; init; }

    /// <summary>The drill type that was completed.</summary>
    public required DrillType Type { get; init; }

    /// <summary>Whether the drill ran as part of a rotation.</summary>
    public bool IsRotation { get; init; }
}

/// <summary>
/// Message sent when the user ends a drill session.
/// </summary>
public record DrillSessionClosedMessage
{
    /// <summary>The drill type of the session that just ended.</summary>
    public required DrillType DrillType { get; init; }

    /// <summary>Library row id of the simulation the session ran, captured while the session was still alive.</summary>
    public required Guid SimLibraryId { get; init; }
}
