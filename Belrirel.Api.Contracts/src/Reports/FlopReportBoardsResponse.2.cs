/*
 * Flop report board groups, with an Ok flag, an optional Reason and an optional Missing list.
 */
using Belrirel.Core.Flop.Models;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Reports;

public class FlopReportBoardsResponse
{
    public bool Ok { get; set; }
    public string? Reason { get; set; }
    public List<string>? Missing { get; set; }
    public List<FlopBoardGroup>? Boards { get; set; }
}
