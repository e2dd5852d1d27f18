namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// The three column categories of the report grid. Board is the leading fixed column, Strategy
/// holds the move columns and Value holds the EV or Equity columns. Aggregate columns read
/// column-level data, point columns read the locked board detail.
/// </summary>
public enum ReportColumnKind
{
	/// <summary>
	/// Board is zero and the default kind.
	/// </summary>
	Board,
	Strategy,
	Value
}

/// <summary>
/// How a grid column sorts. Board sorts the loaded boards by their projected flops, Value sorts
/// the current boards by column-level EV or Equity, None means the artifact file order.
/// </summary>
public enum ReportSortKind
{
	/// <summary>
	/// None is zero, so an unset sort keeps the artifact file order.
	/// </summary>
	None,
	Board,
	Value
}
