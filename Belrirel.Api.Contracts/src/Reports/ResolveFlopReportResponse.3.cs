/*
 * Declares a flop report resolve response type that holds no members.
 */
using Belrirel.Core.Reports.DTOs;

namespace Belrirel.Api.Contracts.Reports;

public class ResolveFlopReportResponse
{
}
