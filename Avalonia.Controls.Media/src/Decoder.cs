/*
 * Decodes license keys. A key is a base64 container holding a version, a length-prefixed gzip
 * payload and a length-prefixed signature, checked against an RSA public key stored as a base64
 * blob of length-prefixed exponent and modulus. Decode checks the container version and the
 * payload's inner version, verifies the signature, then reads the issue time, licensee, two
 * optional timestamps and counted lists of apps, platforms and products. LoadAll gathers keys from
 * numbered AppContext entries. Every failure surfaces as TextBase, and unexpected errors are
 * wrapped in a generic decoder message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using CynoNor.Licensing;

internal class AvaloniaLicense
{
	/// <summary>
	/// Public key used when callers pass no runtime key; DecodeKey parses it.
	/// </summary>
	private const string RuntimeKey = "AwAAAAEAAQABAACgpOJ+c/MPuDRg/wDeZAKs/qnZ9T2e6I+UzAgEYdzYkvtaQePZCeS5FOQyizuybIWpXfkg0/IwrpSCfjF5ZvNP4a2LikNb2B9Vv2g8JzSu2U/LU3nSbsVtCCSGh96RdSpZX3cTtY5fZ5tnNQuRE9E+bwOXp160RoLj8S6nJLwgYPpDkAfrIU+4SaWOfx1mN45Szh4O5ZCADFYOxxPGUu7pAB+M/uRPHBpji9pS8TnQgc4CTH97cjt6P3kGwzlZX8IjiOkqgwGYVOu0PxF9X/8Yy0ltz5xrw9t+Q2sGrFYenIm769p9nrYLbIlQPGQ3ciy4eoWfPmS+aaSRh+zsHbZ3";

	/// <summary>
	/// LoadAll appends the indices 0, 1, 2 and so on to this prefix to form AppContext data names.
	/// </summary>
	private const string RUNTIME_KEY_PREFIX = "CynoNor.Licensing.RuntimeKey_";

	private long _issuedAt;

	public long IssuedAt { set { _issuedAt = value; } }

	public string Licensee { set; get; } = "";

	public DateTimeOffset? ExpiresAt { set; get; }

	public DateTimeOffset? MaximumBuildTimestamp { set; get; }

	public List<LicensedApp> Apps { set; get; } = [];

	public List<LicensedPlatform> Platforms { set; get; } = [];

	public List<LicensedProduct> Products { set; get; } = [];

	/// <summary>
	/// The embedded key is used only when runtimeKey is null; any non-null value is passed through
	/// as given.
	/// </summary>
	public static AvaloniaLicense FromKey(string key, string? runtimeKey = null)
	{
		return LicenseDecoder.Decode(key, runtimeKey ?? RuntimeKey);
	}

	internal static IReadOnlyCollection<AvaloniaLicense> LoadAll(string? runtimeKey = null)
	{
		List<AvaloniaLicense> licensesList = [];
		runtimeKey ??= RuntimeKey;

		// Scanning stops at the first index whose data is missing, not a string or empty, so a gap
		// ends the search; a key that fails to decode throws and aborts the whole load.
		for (int i = 0; i < int.MaxValue; i++)
		{
			if (AppContext.GetData(RUNTIME_KEY_PREFIX + i) is not string licenseString
				|| licenseString.Length <= 0)
			{
				break;
			}

			AvaloniaLicense info = FromKey(licenseString, runtimeKey);
			licensesList.Add(info);
		}

		return licensesList;
	}

	/// <summary>
	/// The timestamps and empty lists are left out. Licensee always comes last with no trailing
	/// comma; for example, one product gives the line "Products = [ name ],".
	/// </summary>
	public override string ToString()
	{
		StringBuilder builder = new();

		builder.AppendLine("AvaloniaLicenseInformation");
		builder.AppendLine("{");

		if (ExpiresAt.HasValue)
			builder.Append('\t').AppendLine($"ExpiresAt = {ExpiresAt},");

		if (MaximumBuildTimestamp.HasValue)
			builder.Append('\t').AppendLine($"MaximumBuildTimestamp = {MaximumBuildTimestamp},");

		if (Products.Count > 0)
		{
			builder.Append('\t').Append("Products = [ ");
			for (int productIndex = 0; productIndex < Products.Count; productIndex++)
			{
				if (productIndex != 0)
					builder.Append(", ");
				// The explicit cast uses LicensedProduct's implicit string conversion, which
				// yields Name.
				builder.Append((string)Products[productIndex]);
			}
			builder.AppendLine(" ],");
		}

		if (Platforms.Count > 0)
		{
			builder.Append('\t').Append("Platforms = [ ");
			for (int platformIndex = 0; platformIndex < Platforms.Count; platformIndex++)
			{
				if (platformIndex != 0)
					builder.Append(", ");
				builder.Append((string)Platforms[platformIndex]);
			}
			builder.AppendLine(" ],");
		}

		if (Apps.Count > 0)
		{
			builder.Append('\t').Append("Apps = [ ");
			for (int appIndex = 0; appIndex < Apps.Count; appIndex++)
			{
				if (appIndex != 0)
					builder.Append(", ");
				// Apps are appended through LicensedApp.ToString, for example "{ EntryAssemblyName
				// = X }".
				builder.Append(Apps[appIndex]);
			}
			builder.AppendLine(" ],");
		}

		builder.Append('\t').AppendLine($"Licensee = {Licensee}");
		builder.Append('}');

		return builder.ToString();
	}
}

internal class LicensedApp
{
	public string? EntryAssemblyName { set; get; }

	public string? MacOSAppId { set; get; }

	/// <summary>
	/// Each non-null property is printed, with a comma only when both are present; when both are
	/// null the result is "{  }" with two spaces.
	/// </summary>
	public override string ToString()
	{
		StringBuilder builder = new();

		builder.Append('{').Append(' ');

		if (EntryAssemblyName is not null)
			builder.Append($"{nameof(EntryAssemblyName)} = {EntryAssemblyName}");

		if (MacOSAppId is not null)
		{
			if (EntryAssemblyName is not null)
				builder.Append(", ");

			builder.Append($"{nameof(MacOSAppId)} = {MacOSAppId}");
		}

		builder.Append(' ').Append('}');
		return builder.ToString();
	}
}

internal static partial class LicenseDecoder
{
	private static readonly DateTimeOffset TimestampOrigin = new(2013, 12, 5, 20, 16, 6, 0, TimeSpan.Zero);

	public static AvaloniaLicense Decode(string licenseString, string runtimeKey)
	{
		try
		{
			byte[] rawBytes;

			try
			{
				rawBytes = Convert.FromBase64String(licenseString);
			}
			catch (Exception ex)
			{
				// Invalid base64 is reported as a format error, and the parse exception is kept as
				// the inner exception.
				throw new TextBase(Strings.FormatInvalid, ex);
			}

			using MemoryStream originalContainerStream = new(rawBytes);
			using BinaryReader originalContainerReader = new(originalContainerStream);

			// BinaryReader reads the int32 fields little-endian; the container version must be
			// exactly 1.
			if (originalContainerReader.ReadInt32() != 1)
			{
				throw new TextBase(Strings.ContainerVersionInvalid);
			}

			// ReadBytes returns fewer bytes instead of throwing when the stream ends early, so a
			// truncated container shows up later as a decompression or signature failure; a
			// negative length throws and becomes DecoderUnknownError.
			byte[] payloadBytes = originalContainerReader.ReadBytes(originalContainerReader.ReadInt32());
			byte[] signatureBytes = originalContainerReader.ReadBytes(originalContainerReader.ReadInt32());

			MemoryStream decompressedStream = new(payloadBytes);
			GZipStream gzipStream = new(decompressedStream, CompressionMode.Decompress);
			BinaryReader decompressedReader = new(gzipStream);

			// The inner version is read before the signature check, so a payload with the wrong
			// version reports VersionInvalid rather than SignatureInvalid.
			if (decompressedReader.ReadInt32() != 1)
			{
				throw new TextBase(Strings.VersionInvalid);
			}

			// The signature covers the compressed payload bytes, not the decompressed fields.
			VerifySignature(payloadBytes, signatureBytes, runtimeKey);

			AvaloniaLicense? info = new()
			{
				IssuedAt = decompressedReader.ReadInt64(),
				Licensee = decompressedReader.ReadString(),
				ExpiresAt = ReadTimestamp(decompressedReader),
				MaximumBuildTimestamp = ReadTimestamp(decompressedReader)
			};

			// Each count is an int32; a zero or negative count skips its loop and leaves the list
			// empty.
			int appCount = decompressedReader.ReadInt32();
			info.Apps = new List<LicensedApp>();

			for (int i = 0; i < appCount; i++)
			{
				// Each app is two strings in sequence. BinaryReader strings carry a length prefix,
				// so an empty field comes back as an empty string, never null.
				info.Apps.Add(new LicensedApp
				{
					EntryAssemblyName = decompressedReader.ReadString(),
					MacOSAppId = decompressedReader.ReadString(),
				});
			}

			int platformCount = decompressedReader.ReadInt32();
			info.Platforms = new List<LicensedPlatform>();

			for (int i = 0; i < platformCount; i++)
			{
				info.Platforms.Add(new LicensedPlatform
				{
					Name = decompressedReader.ReadString(),
				});
			}

			int productCount = decompressedReader.ReadInt32();
			info.Products = new List<LicensedProduct>();

			for (int i = 0; i < productCount; i++)
			{
				info.Products.Add(new LicensedProduct
				{
					Name = decompressedReader.ReadString(),
				});
			}

			return info;
		}
		catch (TextBase)
		{
			throw;
		}
		catch (Exception ex)
		{
			throw new TextBase(Strings.DecoderUnknownError, ex);
		}
	}

	private static void VerifySignature(byte[] data, byte[] signature, string runtimeKey)
	{
		// DecodeKey runs before the platform branch, so a malformed key fails the same way on
		// every platform.
		RSAParameters keyParams = DecodeKey(runtimeKey);

		// On the browser platform, verification goes through ManagedRsaVerifier instead of the
		// platform RSA provider.
		if (RuntimeInformation.IsOSPlatform(OSPlatform.Create("BROWSER")))
		{
			if (!ManagedRsaVerifier.Verify(keyParams, data, signature))
			{
				throw new TextBase(Strings.SignatureInvalid);
			}

			return;
		}

		using RSA rsa = RSA.Create();
		rsa.ImportParameters(keyParams);

		// Expects an RSA-PSS signature with SHA-512; a mismatch throws SignatureInvalid rather
		// than returning false.
		if (!rsa.VerifyData(data, signature, HashAlgorithmName.SHA512, RSASignaturePadding.Pss))
		{
			throw new TextBase(Strings.SignatureInvalid);
		}
	}

	/// <summary>
	/// A timestamp is stored as int64 seconds after TimestampOrigin; zero stands for none.
	/// </summary>
	private static DateTimeOffset? ReadTimestamp(BinaryReader reader)
	{
		long seconds = reader.ReadInt64();
		// For example, 86400 gives the origin plus one day. Zero maps to null, so no stored value
		// can denote the origin itself.
		return seconds == 0 ? null : TimestampOrigin.AddSeconds(seconds);
	}

	private static RSAParameters DecodeKey(string key)
	{
		// Only the exponent and modulus are filled, which is all that public-key verification
		// needs.
		BinaryReader keyReader = new(new MemoryStream(Convert.FromBase64String(key)));

		return new RSAParameters
		{
			Exponent = keyReader.ReadBytes(keyReader.ReadInt32()),
			Modulus = keyReader.ReadBytes(keyReader.ReadInt32())
		};
	}
}
