namespace Belrirel.AvaloniaControls;

public enum NavigationPlacement
{
    Root,
    ReplaceHistory,
    Push,

    /// <summary>
    /// Pushes like Push, but the name indicates an existing entry may be reused.
    /// </summary>
    PushWithReuse,
}

public enum ReopenStrategy
{
    First,
    Last,
    Smallest,
    Largest,
    Previous,
}
