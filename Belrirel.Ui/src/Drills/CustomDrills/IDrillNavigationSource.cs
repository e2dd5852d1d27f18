using Belrirel.AvaloniaControls;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>
/// The sim the drill setup browses for its starting node: its preflop tree, node and child
/// queries, postflop listings and preflop action frequencies.
/// </summary>
public interface IDrillNavigationSource : IDisposable
{
    /// <summary>
    /// Raised with true when a sim starts downloading and false when it ends.
    /// </summary>
    event Action<bool>? SimDownloadStatusChanged;

    float PostflopBbInChips { get; }

    /// <summary>
    /// Browses the given sim from now on, in place of any earlier one.
    /// </summary>
    void UseSim(PokerSim pokerSim);

    Task<Result<IReadOnlyList<NodeNavigationNode>, ApiError>> LoadPreflopNodesAsync(CancellationToken token = default);

    Task<Node?> GetNodeAsync(string nodeId, CancellationToken token = default);

    Task<List<Node>> GetChildrenAsync(string nodeId, CancellationToken token = default);

    Task<List<Node>> GetAllPostflopNodesAsync(string nodeId, CancellationToken token = default);

    /// <summary>
    /// How often each child of a preflop node is taken, keyed by the child's node id.
    /// </summary>
    Task<IReadOnlyDictionary<string, float>> GetPreflopFrequenciesAsync(string parentNodeId);
}
