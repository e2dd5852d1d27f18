namespace Belrirel.Ui.Shared.UserConfiguration.Options;

/// <summary>
/// Per-cell suffix identifying how a stored value should be interpreted.
/// Backed by the trailing letter of the storage cell
/// (e.g. <c>10x</c>, <c>5e</c>); absence of suffix means
/// <see cref="Percent"/>, so bare integers continue to mean
/// percent-of-pot.
/// </summary>
public enum SizeSuffix
{
	Percent,
	Multiplier,
	Geometric,
}

/// <summary>
/// Display + solver formatting helpers for <see cref="SizeSuffix"/>.
///   - Percent is displayed with a trailing '%' ("67%") and passed to
///     the solver as the bare number ("67").
///   - Multiplier displays with a trailing 'x' ("10x"); the solver
///     receives the same string.
///   - Geometric displays with a trailing 'e' ("5e"); the solver
///     receives the same string.
/// </summary>
public static class SizeSuffixExtensions
{
	/// <summary>
	/// Format the user's input for display in a list cell.
	/// </summary>
	public static string FormatForDisplay(this SizeSuffix suffix, string numeric)
	{
		return suffix switch
		{
			SizeSuffix.Percent => numeric + "%",
			SizeSuffix.Multiplier => numeric + "x",
			SizeSuffix.Geometric => numeric + "e",
			_ => throw new System.ArgumentOutOfRangeException(nameof(suffix), suffix, null),
		};
	}

	/// <summary>
	/// Format the user's input for emission to the Solver.
	///   - Percent sends the bare number.
	///   - Multiplier sends the numeric with an 'x' suffix (e.g.
	///     <c>10x</c>).
	///   - Geometric sends the numeric with an 'e' suffix (e.g.
	///     <c>5e</c>).
	/// </summary>
	public static string FormatForSolver(this SizeSuffix suffix, string numeric)
	{
		// Percent is the only unit sent without a letter, because the solver reads an unsuffixed
		// number as percent of pot.
		return suffix switch
		{
			SizeSuffix.Percent => numeric,
			SizeSuffix.Multiplier => numeric + "x",
			SizeSuffix.Geometric => numeric + "e",
			_ => throw new System.ArgumentOutOfRangeException(nameof(suffix), suffix, null),
		};
	}

	/// <summary>
	/// Parse a stored/wire size and return both the unit-stripped numeric
	/// (kept as a string) and the suffix the value carries. Suffix-less
	/// input maps to <see cref="SizeSuffix.Percent"/>. The numeric is left
	/// as-is — callers that need a numeric type convert in their own code.
	/// </summary>
	public static (string numeric, SizeSuffix suffix) ParseSizeValue(string raw)
	{
		// Trimming first lets the trailing-letter checks see the unit even when the cell has
		// trailing spaces, so " 10x " parses as ("10", Multiplier).
		raw = raw.Trim();
		if (raw.EndsWith('x') || raw.EndsWith('X'))
			return (raw[..^1], SizeSuffix.Multiplier);
		// Both letter cases are accepted, so "5E" and "5e" both yield ("5", Geometric). Only the
		// last character is removed, and the numeric part is not validated, so "x" alone returns
		// an empty numeric.
		if (raw.EndsWith('e') || raw.EndsWith('E'))
			return (raw[..^1], SizeSuffix.Geometric);

		// A '%' is not stripped here, so "67%" returns "67%" unchanged with Percent. Only bare
		// text like "67" round-trips through the display format.
		return (raw, SizeSuffix.Percent);
	}
}
