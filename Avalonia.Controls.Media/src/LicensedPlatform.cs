/// <summary>
/// Wraps a platform name with implicit conversions to and from string; ToString and the string
/// conversion both return Name.
/// </summary>
internal class LicensedPlatform
{
	public string Name { set; get; }

	public override string ToString()
	{
		return Name;
	}

	public static implicit operator string(LicensedPlatform product)
	{
		return product.Name;
	}

	public static implicit operator LicensedPlatform(string product)
	{
		return new LicensedPlatform { Name = product };
	}
}
