namespace Belrirel.AvaloniaControls;

/// <summary>
///     Represents a board position with an optional card.
/// </summary>
/// <param name="Card">
///     The card string (e.g., "AS", "KD"), or null if empty.
/// </param>
public sealed record BoardSlot(string? Card)
{
    /// <summary>
    ///     Gets a value indicating whether this slot is empty.
    /// </summary>
    public bool IsEmpty => Card is null;

    /// <summary>
    ///     Gets a value indicating whether this slot has a card.
    /// </summary>
    public bool HasCard => Card is not null;
}
