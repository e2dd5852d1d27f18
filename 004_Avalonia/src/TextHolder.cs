/// <summary>
/// Holds a single readonly title string.
/// </summary>
internal class TextHolder : TextBase
{
    private readonly string _title;
}
