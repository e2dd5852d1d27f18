// Stand-in for DistributedLock.FileSystem, which no registry here serves: a lock held as an open, unshared lock file
namespace Medallion.Threading.FileSystem;

/// <summary>
/// A lock named by a file in <c>lockFileDirectory</c>; holding it means holding that file open with
/// FileShare.None, which the operating system refuses to any other process until the handle is disposed.
/// </summary>
public sealed class FileDistributedLock(DirectoryInfo lockFileDirectory, string name)
{
    private readonly string _path = Path.Combine(lockFileDirectory.FullName, name);

    /// <summary>
    /// Does not wait: returns null at once when another process holds the lock.
    /// </summary>
    public FileDistributedLockHandle? TryAcquire()
    {
        try
        {
            return new FileDistributedLockHandle(new FileStream(_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None));
        }
        catch (IOException) when (File.Exists(_path))
        {
            return null;
        }
    }
}

/// <summary>
/// Disposing it releases the lock.
/// </summary>
public sealed class FileDistributedLockHandle(FileStream lockFile) : IDisposable
{
    public void Dispose() => lockFile.Dispose();
}
