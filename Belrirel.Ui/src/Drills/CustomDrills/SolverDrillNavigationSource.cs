using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Core.Solving.Interfaces;
using Belrirel.Results;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>
/// A drills-scoped <see cref="IDrillNavigationSource"/> backed by a <see cref="BelrirelSolver"/>. Preflop
/// nodes are read through the shared preflop node tree cache; node queries are delegated to the solver.
/// Frequency data is computed on demand by a <see cref="LibrarySimBrowserSolver"/> view of the same
/// solver, against the currently-selected <see cref="PokerSim"/>. The <see cref="SimDownloadStatusChanged"/>
/// event re-surfaces the solver's background-download notification.
/// </summary>
public sealed class SolverDrillNavigationSource : IDrillNavigationSource, IDisposable
{
    private readonly ISimManagerFactory _simManagerFactory;
    private readonly PreflopNodeNavigationTreeCache _treeCache;
    private BelrirelSolver? _solver;
    private LibrarySimBrowserSolver? _frequencySolver;
    private PokerSim? _pokerSim;

    public SolverDrillNavigationSource(ISimManagerFactory simManagerFactory, PreflopNodeNavigationTreeCache treeCache)
    {
        _simManagerFactory = simManagerFactory;
        _treeCache = treeCache;
    }

    public event Action<bool>? SimDownloadStatusChanged;

    /// <summary>
    /// The current sim's postflop big blind in chips.
    /// </summary>
    public float PostflopBbInChips => Solver.PostflopBbInChips;

    /// <summary>
    /// Begins navigation against the given sim, replacing any previously-used sim.
    /// </summary>
    public void UseSim(PokerSim pokerSim)
    {
        // Detaching from the solver being replaced stops its download notifications from reaching
        // this source's subscribers.
        if (_solver is not null)
        {
            _solver.DownloadingSimStatusChanged -= OnDownloadingSimStatusChanged;
            _solver.Dispose();
        }

        _pokerSim = pokerSim;
        _solver = new(
            pokerSim,
            new BelrirelSolverOptions { FeatureContext = BelrirelFeature.SimBrowser },
            _simManagerFactory);
        _solver.DownloadingSimStatusChanged += OnDownloadingSimStatusChanged;
        // The frequency view wraps this exact solver instance, so it is rebuilt whenever the
        // solver is.
        _frequencySolver = new(_solver);
    }

    public async Task<Result<IReadOnlyList<NodeNavigationNode>, ApiError>> LoadPreflopNodesAsync(
        CancellationToken token = default)
    {
        // Unlike the node queries, which throw through Solver, a missing sim here comes back as an
        // error result.
        if (_solver is null || _pokerSim is null)
        {
            return new ApiError(ApiErrorKind.NotFound, "No sim has been selected for navigation.", null, null, null);
        }

        var treeResult = await _treeCache.GetOrCreateAsync(_solver, _pokerSim, token);
        if (treeResult.IsError)
        {
            return treeResult.Error;
        }

        // The preflop nodes are copied into a list, so callers get a fixed set.
        return new Result<IReadOnlyList<NodeNavigationNode>, ApiError>(treeResult.Value.GetPreflopNodes().ToList());
    }

    public Task<Node?> GetNodeAsync(string nodeId, CancellationToken token = default) =>
        Solver.GetNode(nodeId, token);

    public Task<List<Node>> GetChildrenAsync(string nodeId, CancellationToken token = default) =>
        Solver.GetNodeChildren(nodeId, token);

    public Task<List<Node>> GetAllPostflopNodesAsync(string nodeId, CancellationToken token = default) =>
        Solver.GetAllPostflopNodes(nodeId, token);

    /// <summary>
    /// Computes the frequency of each child of the given preflop parent node via the solver-backed
    /// frequency solver.
    /// </summary>
    public Task<IReadOnlyDictionary<string, float>> GetPreflopFrequenciesAsync(string parentNodeId) =>
        NodeFrequencyCalculator.ComputeAsync(
            _frequencySolver!,
            PokerSim,
            parentNodeId);

    public void Dispose()
    {
        // Calling Dispose before UseSim, or a second time, does nothing.
        if (_solver is null)
        {
            return;
        }

        // Unsubscribing before disposal means nothing the solver raises during teardown is
        // forwarded. Clearing the fields afterwards makes node queries throw and
        // LoadPreflopNodesAsync return an error.
        _solver.DownloadingSimStatusChanged -= OnDownloadingSimStatusChanged;
        _solver.Dispose();
        _solver = null;
        _frequencySolver = null;
    }

    /// <summary>
    /// Throws until UseSim has run, and again after Dispose.
    /// </summary>
    private BelrirelSolver Solver =>
        _solver ?? throw new InvalidOperationException("UseSim has not been called.");

    private PokerSim PokerSim =>
        _pokerSim ?? throw new InvalidOperationException("UseSim has not been called.");

    /// <summary>
    /// The null-conditional makes this a no-op when nobody is subscribed.
    /// </summary>
    private void OnDownloadingSimStatusChanged(bool isDownloading) =>
        SimDownloadStatusChanged?.Invoke(isDownloading);
}
