namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Outcome counts of uploading pending drill hands; batches add up with +.
/// </summary>
public sealed record DrillHandUploadResult(int Uploaded, int AlreadyOnServer, int DeletedOnServer, int Failed)
{
    public static readonly DrillHandUploadResult Empty = new(0, 0, 0, 0);

    /// <summary>
    /// Hands the server answered for, which are no longer pending.
    /// </summary>
    public int Resolved => Uploaded + AlreadyOnServer + DeletedOnServer;

    public static DrillHandUploadResult operator +(DrillHandUploadResult a, DrillHandUploadResult b)
        => new(a.Uploaded + b.Uploaded, a.AlreadyOnServer + b.AlreadyOnServer,
            a.DeletedOnServer + b.DeletedOnServer, a.Failed + b.Failed);
}

/// <summary>
/// What merging server hand changes did to the local store; pages add up with +.
/// </summary>
public sealed record DrillHandMergeResult(int Inserted, int Updated, int Deleted)
{
    public static readonly DrillHandMergeResult Empty = new(0, 0, 0);

    public static DrillHandMergeResult operator +(DrillHandMergeResult a, DrillHandMergeResult b)
        => new(a.Inserted + b.Inserted, a.Updated + b.Updated, a.Deleted + b.Deleted);
}

/// <summary>
/// One pull of the server's hand feed: the merged changes, how many entries were seen and over
/// how many pages.
/// </summary>
public sealed record DrillHandPullResult(DrillHandMergeResult Merged, int Seen, int Pages)
{
    public static readonly DrillHandPullResult Empty = new(DrillHandMergeResult.Empty, 0, 0);

    public int Inserted => Merged.Inserted;
    public int Updated => Merged.Updated;
    public int Deleted => Merged.Deleted;

    /// <summary>
    /// Local hands that changed in any way.
    /// </summary>
    public int Changed => Merged.Inserted + Merged.Updated + Merged.Deleted;
}
