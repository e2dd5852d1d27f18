namespace Belrirel.Ui;

public static class PlatformInfo
{
    /// <summary>
    /// The operating system's version as it names it, e.g. "Unix 6.8.0.0".
    /// </summary>
    public static string GetPlatformVersionString() => Environment.OSVersion.VersionString;
}
