namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// Well-known solver node type values. Centralising them keeps the
/// cancellation logic from stringly comparing raw literals at every call-site.
/// </summary>
public static class SolverNodeKinds
{
    /// <summary>
    /// These must match the server's strings exactly, since node types are compared against them.
    /// </summary>
    public const string Decision = "decision";
    public const string Split = "split";
    public const string End = "end";
}

/// <summary>
/// Well-known V2 turn-river solve status codes returned by the server. Centralising them keeps live
/// classification and cancellation logic from stringly comparing raw literals at every call-site.
/// </summary>
public static class TurnRiverSolveStatuses
{
    /// <summary>
    /// Status values come from the server; changing any literal silently breaks classification of
    /// live solves and cancellation.
    /// </summary>
    public const string Queued = "queued";
    public const string Solving = "solving";
    public const string Completed = "completed";
    public const string Failed = "failed";
}

/// <summary>
/// Well-known V2 turn-river solve live node states. Centralising them keeps the highlight/skip logic
/// from stringly comparing raw literals at every call-site.
/// </summary>
public static class LiveNodeStates
{
    /// <summary>The node is currently awaiting a live-subtree sub-solve.</summary>
    public const string Waiting = "waiting";
}
