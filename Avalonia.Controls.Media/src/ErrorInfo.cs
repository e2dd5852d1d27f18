/// <summary>
/// Immutable record holding an optional error text, compared by value.
/// </summary>
internal record ErrorInfo(string? Text);
