/// <summary>
/// Exposes an optional shared factory that creates player backends and reports whether it is
/// available.
/// </summary>
internal interface IBackendProvider
{
    private static IBackendProvider? instance;

    public static IBackendProvider? Instance => instance;

    bool IsAvailable { get; }
    
    PlayerBackendBase CreateBackend();
}
