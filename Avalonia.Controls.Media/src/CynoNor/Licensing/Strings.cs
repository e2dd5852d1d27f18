/*
 * Supplies localized licensing error messages from a resource set tied to this type, and creates
 * the ResourceManager lazily. Every property and Format method goes through Lookup with a fixed
 * resource name. Culture is never assigned here, so it stays null and lookups follow the current
 * UI culture. The properties use the null-forgiving operator, so a missing resource still yields
 * null at runtime. The Format methods substitute an empty format string instead.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace CynoNor.Licensing;

internal static class Strings
{
	private static ResourceManager? resourceManager;

	private static CultureInfo? resourceCulture;

	/// <summary>
	/// Returns the cached ResourceManager instance used by this class.
	/// </summary>
	public static ResourceManager ResourceManager
	{
		get
		{
			// The ??= is not synchronized, so concurrent first calls may each create a manager,
			// and a later caller can replace the cached one.
			resourceManager ??= new ResourceManager(typeof(Strings));

			return resourceManager;
		}
	}

	/// <summary>
	/// Overrides the current thread's CurrentUICulture property for all
	/// resource lookups using this strongly typed resource class.
	/// </summary>
	public static CultureInfo? Culture
	{
		get { return resourceCulture; }
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[return: NotNullIfNotNull("defaultValue")]
	internal static string? Lookup(string name, string? defaultValue = null)
	{
		// GetString returns null when the name is absent from the culture fallback chain, and
		// defaultValue then becomes the result.
		return ResourceManager.GetString(name, Culture) ?? defaultValue;
	}

	internal static string FormatProductNotLicensed(object arg0)
	{
		// If the lookup is null, the empty format produces an empty string and arg0 is dropped.
		return string.Format(Culture, Lookup("Exception_ProductNotLicensed") ?? "", arg0);
	}

	public static string SignatureInvalid
	{
		get
		{
			return Lookup("Exception_LicenseKeySignatureInvalid")!;
		}
	}

	public static string ContainerVersionInvalid
	{
		get
		{
			return Lookup("Exception_LicenseContainerVersionInvalid")!;
		}
	}

	public static string VersionInvalid
	{
		get
		{
			return Lookup("Exception_LicenseVersionInvalid")!;
		}
	}

	public static string FormatInvalid
	{
		get
		{
			return Lookup("Exception_LicenseFormatInvalid")!;
		}
	}

	public static string DecoderUnknownError
	{
		get
		{
			return Lookup("Exception_LicenseDecoderUnknownError")!;
		}
	}

	public static string KeyExpired
	{
		get
		{
			return Lookup("Exception_LicenseKeyExpired")!;
		}
	}

	public static string BuildExpired
	{
		get
		{
			return Lookup("Exception_ProductBuildExpired")!;
		}
	}

	public static string RuntimeKeyTypeExpected
	{
		get
		{
			return Lookup("Exception_LicenseKeyTypeExpectedRuntime")!;
		}
	}

	internal static string FormatMissingProductKey(object arg0)
	{
		return string.Format(Culture, Lookup("Exception_MissingCynoNorLicenseKeyForProduct") ?? "", arg0);
	}

	public static string MissingKey
	{
		get
		{
			return Lookup("Exception_MissingCynoNorLicenseKey")!;
		}
	}
}
