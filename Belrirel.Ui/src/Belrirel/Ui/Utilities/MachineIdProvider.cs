using System.IO;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Shared.Utilities;

/// <summary>
/// An anonymous id for this installation: a GUID kept in the storage directory, made on first
/// use. Analytics and the feature flag fetch identify the machine by it.
/// </summary>
public sealed class MachineIdProvider(ILogger<MachineIdProvider> logger)
{
    private const string FileName = "machine-id";

    private readonly Lazy<string> _machineId = new(() => LoadOrCreate(logger));

    public string MachineId => _machineId.Value;

    /// <summary>
    /// A file that cannot be read or written still gives an id, valid for this run only.
    /// </summary>
    public static string LoadOrCreate(ILogger logger)
    {
        var path = Path.Combine(GlobalValues.StorageDirectory, FileName);
        try
        {
            if (File.Exists(path))
            {
                var stored = File.ReadAllText(path).Trim();
                if (Guid.TryParse(stored, out _))
                    return stored;
            }

            var machineId = Guid.NewGuid().ToString();
            Directory.CreateDirectory(GlobalValues.StorageDirectory);
            File.WriteAllText(path, machineId);
            return machineId;
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "Could not read or store the machine id at {Path}", path);
            return Guid.NewGuid().ToString();
        }
    }
}
