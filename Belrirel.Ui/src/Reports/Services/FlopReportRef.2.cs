using System;

namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// A simulation pack's cloud report resolution, cached per report for the process so the
/// report pages share one round trip. Content is keyed on Version; library updates move the
/// pack to newer reports while the client stays on the version it opened.
/// </summary>
public sealed record FlopReportRef(Guid ReportId, int Version);
