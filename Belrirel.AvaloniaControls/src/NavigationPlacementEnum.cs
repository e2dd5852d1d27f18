namespace Belrirel.AvaloniaControls;

public enum NavigationPlacement
{
    ReplaceRoot,
    ReplaceHistory,
    Push,

    /// <summary>
    /// Pushes like Push, but the name indicates an existing entry may be reused.
    /// </summary>
    PushWithReuse,

    /// <summary>
    /// Replaces the history like ReplaceHistory.
    /// </summary>
    BackOrReplaceHistory,

    /// <summary>
    /// Cuts the history back to the last entry with the same endpoint, or replaces it when there
    /// is none.
    /// </summary>
    UnwindOrReplaceHistory,
}

public enum ReopenStrategy
{
    First,
    Last,
    Smallest,
    Largest,
    Previous,
}
