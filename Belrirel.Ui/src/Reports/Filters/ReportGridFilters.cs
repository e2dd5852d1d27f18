/*
 * Board texture filters for the report grid: suit tone, connectivity and pairing classes.
 */
using System.Runtime.CompilerServices;
using Belrirel.Api.Contracts.Reports;

namespace Belrirel.Ui.Features.Reports.Filters;

public enum ReportBoardTone
{
	Rainbow,
	TwoTone,
	Monotone
}

public enum ReportBoardConnectivity
{
	Connected,
	SemiConnected,
	Disconnected
}

public enum ReportBoardPairing
{
	Unpaired,
	Paired,
	Trips
}
