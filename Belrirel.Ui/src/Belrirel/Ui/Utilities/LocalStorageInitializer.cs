using System.IO;
using Belrirel.Ui.Shared;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Creates the storage directory (settings, database, logs) when it is missing.
/// </summary>
public sealed class LocalStorageInitializer(ILogger<LocalStorageInitializer> logger) : ILocalStorageInitializer
{
    public bool EnsureStorageExists()
    {
        try
        {
            Directory.CreateDirectory(GlobalValues.StorageDirectory);
            return true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Could not create the storage directory {StorageDirectory}", GlobalValues.StorageDirectory);
            return false;
        }
    }
}
