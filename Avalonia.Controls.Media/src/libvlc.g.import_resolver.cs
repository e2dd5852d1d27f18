internal unsafe static partial class LibVlc
{
    /// <summary>
    /// Runs before any LibVlc member is first used, so the resolver is installed before a libvlc
    /// import binds.
    /// </summary>
    static LibVlc()
    {
        System.Runtime.InteropServices.NativeLibrary.SetDllImportResolver(typeof(LibVlc).Assembly, DllImportResolver);
    }

    private static nint DllImportResolver(string libraryName, System.Reflection.Assembly assembly, System.Runtime.InteropServices.DllImportSearchPath? searchPath)
    {
        if (libraryName == "libvlc")
        {
            // Loads the core library first so libvlc's dependency can be found; its handle is
            // discarded.
            System.Runtime.InteropServices.NativeLibrary.Load("libvlccore.so.9", assembly, searchPath);
            return System.Runtime.InteropServices.NativeLibrary.Load("libvlc.so.5", assembly, searchPath);
        }

        // Zero leaves other names to the runtime's default search.
        return nint.Zero;
    }
}
