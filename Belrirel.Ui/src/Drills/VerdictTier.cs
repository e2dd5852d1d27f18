namespace Belrirel.Ui.Features.Drills;

/// <summary>The drill summary's verdict on the session's accuracy, worst to best.</summary>
public enum VerdictTier
{
    Poor,
    NotBad,
    Average,
    Good,
    Excellent,
    Perfect,
}
