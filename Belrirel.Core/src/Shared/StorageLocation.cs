namespace Belrirel.Core.Shared
{
    public enum StorageLocation
    {
        /// <summary>
        /// Local is the first member, so an unset field reads as Local.
        /// </summary>
        Local,
        Cloud,
        /// <summary>
        /// A sim brought in from the Exchange; drill configurations on it are never uploaded.
        /// </summary>
        Exchange
    }
}
