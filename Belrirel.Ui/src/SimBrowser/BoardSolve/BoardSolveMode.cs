namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

/// <summary>
/// The creation context of a node formula, derived from the browser line, tree and selected
/// path rather than chosen by the user. The mode gates the strategy choices the formula offers
/// and the wire vocabulary of the generated request: only the turn-root modes send solve-mode,
/// line state is omitted when any automatic root is on the selected path, and the three custom
/// branch modes send the flop-solve reference instead of a reselected flop.
///
/// Standard turn children always generate their root from the flop. The turn equity-chop toggle
/// augments that with a turn line start on the same generated request rather than selecting one
/// of the line start modes or fixing the root on the flop.
/// </summary>
public enum BoardSolveMode
{
	/// <summary>
	/// Turn child below a standard flop (or spot-root) parent whose checked history holds no
	/// legacy-on-demand node: every root strategy is live and solve-mode is omitted.
	/// </summary>
	Standard,

	/// <summary>
	/// Turn child below a standard flop or spot-root parent somewhere in checked history: every
	/// root strategy is live and solve-mode is omitted, with legacy-on-demand and flop-solve
	/// placed first in the root-strategy selector.
	/// </summary>
	StandardOrLegacyOnDemand,

	/// <summary>
	/// Turn child below a custom turn root or branch: upper strategies are live, legacy-on-demand is
	/// refused, solve-mode is omitted and, if no flop-solve precedes at or above the parent,
	/// flop-solve-ref names the user's project flop solve. Equity-chopped turn nodes have no
	/// restored representation, so their checked children are protected like custom roots.
	/// </summary>
	StandardOrCustom,

	/// <summary>
	/// Turn line start below a river node: every root strategy is live and solve-mode= turn-line.
	/// </summary>
	CustomLineStart,

	/// <summary>
	/// Standard turn modifier under a custom turn or branch parent who chose to solve a line start:
	/// every root strategy is live and solve-mode= turn-modifier.
	/// </summary>
	CustomSolveLine,

	/// <summary>
	/// User-named custom turn child or branch below a standard flop parent: strategies offered per
	/// the hosting context, solve-mode=turn-root and flop-solve-ref names the freshly ensured
	/// project flop solve.
	/// </summary>
	NewCustom,

	/// <summary>
	/// The flop itself is the solve: a root turn solve from the spot root or below a standard flop
	/// parent. Every root strategy is live, flop-derived roots stay available while an opponent
	/// custom has not resolved, solve-mode=flop-solve, no flop is sent and parent-node is omitted.
	/// </summary>
	FlopSolve,

	/// <summary>
	/// The flop solve being edited, read back with its saved flop selection as a legacy-on-demand
	/// turn node whose strategy was solved on the saved flop. ensure-flop merges the flop with the
	/// edited one and ensure-strategy stays legacy-on-demand. The generated request maps to
	/// flop-solve only when the user changes neither the strategy nor the flop; the persisted row
	/// stays legacy-on-demand until the editor writes those fields back on Continue.
	/// </summary>
	EditFlopSolve
}
