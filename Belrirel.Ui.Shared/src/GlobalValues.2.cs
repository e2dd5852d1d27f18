/*
 * Holds process-wide paths, build metadata and flags, worked out from the application's base
 * directory or from the executing assembly's metadata. The storage, database and log locations all
 * build on StorageDirectory. When the app runs from a bin/debug or bin/release folder, that is the
 * build output folder; otherwise it is a folder under the user's application-data directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Belrirel.Ui.Shared;
/// <summary>
/// Global static values
/// </summary>
public static class GlobalValues
{
    /// <summary>
    /// Reading .Value at once means this is fixed during static initialization, like a plain field.
    /// </summary>
    public static readonly string BaseDirectory = new Lazy<string>(() => AppDomain.CurrentDomain.BaseDirectory).Value;
    /// <summary>
    /// The match ignores case, so a base directory containing "bin/Debug/" counts as development.
    /// It reads BaseDirectory, so it must stay declared after that field.
    /// </summary>
    public static readonly bool IsInDev = new Lazy<bool>(() => BaseDirectory.Contains($"bin{Path.DirectorySeparatorChar}debug",StringComparison.OrdinalIgnoreCase) || BaseDirectory.Contains($"bin{Path.DirectorySeparatorChar}release",StringComparison.OrdinalIgnoreCase)).Value;
    public static bool IsHeadlessTesting { get; set; } = false;



    private const string _storageName = "BelrirelPoker_Storage";

    private static readonly Lazy<string> _storageDirectory = new(() => IsInDev ? BaseDirectory :
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), _storageName));
    public static string StorageDirectory => _storageDirectory.Value;
    /// <summary>
    /// Static initializers run in textual order, so this line forces the storage directory to be
    /// computed when the type is initialized.
    /// </summary>
    public static readonly string DbFilePath = Path.Combine(StorageDirectory, "lucidpoker.db");

    public static readonly string LogDirectory = new Lazy<string>(() => Path.Combine(StorageDirectory, "logs")).Value;

    private static readonly Lazy<string> _semanticVersion = new(() =>
    {
        var assembly = Assembly.GetExecutingAssembly();
        var attributes = assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>();
        var semanticVersion = (attributes.FirstOrDefault(a => a.Key == "SemanticVersion")?.Value);
        // Falls back to a local version string when no non-empty SemanticVersion metadata entry is
        // present.
        return (semanticVersion != null && !string.IsNullOrEmpty(semanticVersion)) ? semanticVersion : "3.0.0-local";
    });

    private static readonly Lazy<string> _productName = new(() =>
    {
        var assembly = Assembly.GetExecutingAssembly();
        var attributes = assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>();
        var productName = (attributes.FirstOrDefault(a => a.Key == "ProductName")?.Value);
        return (productName != null && !string.IsNullOrEmpty(productName)) ? productName : "Belrirel Poker";
    });
    public static string SemanticVersion => _semanticVersion.Value;
    public static string ProductName => _productName.Value;

    public static bool AllowsAnonymousLogin => false;
}
