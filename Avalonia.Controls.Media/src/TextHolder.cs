/// <summary>
/// Holds a single readonly title string.
/// </summary>
internal class TextHolder : TextBase
{
    private readonly string _title;

    /// <summary>
    /// Thrown when a licence does not list the product; the message is the product-not-licensed
    /// text for that title.
    /// </summary>
    public TextHolder(string title) : base(CynoNor.Licensing.Strings.FormatProductNotLicensed(title))
    {
        _title = title;
    }
}
