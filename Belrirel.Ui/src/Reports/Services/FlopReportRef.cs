namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// The report's content address: the sim it belongs to and the blob key of the version it was
/// resolved to, held together because segments are requested and cached under both
/// </summary>
public readonly record struct FlopReportRef(Guid SimInfoId, string BlobKey);
