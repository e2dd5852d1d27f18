/*
 * Board attribute that colours report points, or None for no colouring.
 */
namespace Belrirel.Ui.Features.Reports;

public enum ReportColorBy
{
	None,
	Tone,
	Pairing,
	Connectivity
}
