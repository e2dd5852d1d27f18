/// <summary>
/// Wraps a product name with implicit conversions to and from string, so the static fields below
/// are initialized from string literals. Every conversion from string creates a new instance, and
/// the class defines no equality of its own, so products are compared by converting them to string.
/// ControlsMedia returns the field holding this package's product name, and static initializers run
/// before that property is first read.
/// </summary>
internal class LicensedProduct
{
	public string Name { set; get; }

	public static LicensedProduct ControlsMedia
	{
		get { return _controlsMedia; }
	}

	public override string ToString()
	{
		return Name;
	}

	public static implicit operator string(LicensedProduct product)
	{
		return product.Name;
	}

	public static implicit operator LicensedProduct(string product)
	{
		return new LicensedProduct { Name = product };
	}

	private static readonly LicensedProduct _developerTools = "avalonia-developer-tools";
	private static readonly LicensedProduct _parcel = "avalonia-parcel";
	private static readonly LicensedProduct _visualStudioExtension = "avalonia-vs-ext";
	private static readonly LicensedProduct _parcelConsole = "avalonia-parcel-console";
	private static readonly LicensedProduct _controlsMedia = "Avalonia.Controls.Media";
	private static readonly LicensedProduct _controlsWebView = "Avalonia.Controls.WebView";
	private static readonly LicensedProduct _controlsKeyboard = "Avalonia.Controls.Keyboard";
	private static readonly LicensedProduct _controlsMarkdown = "Avalonia.Controls.Markdown";
	private static readonly LicensedProduct _controlsTreeDataGrid = "Avalonia.Controls.TreeDataGrid";
}
