using System.IO;
using System.Text.Json;
using Supabase.Gotrue;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Turns a GoTrue session into the JSON text the session handlers keep, and back, through
/// SessionStoreJsonContext.
/// </summary>
internal static class SessionStoreSerializer
{
    public static string Serialize(Session session) =>
        JsonSerializer.Serialize(session, SessionStoreJsonContext.Default.Session);

    public static Session? Deserialize(string json) =>
        JsonSerializer.Deserialize(json, SessionStoreJsonContext.Default.Session);
}

/// <summary>
/// Keeps one session as JSON in a file; the folder is created on the first save.
/// </summary>
internal readonly struct SessionFileStore(string path)
{
    public void Save(Session session)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, SessionStoreSerializer.Serialize(session));
    }

    /// <summary>
    /// No file means no saved session.
    /// </summary>
    public Session? Load() =>
        File.Exists(path) ? SessionStoreSerializer.Deserialize(File.ReadAllText(path)) : null;

    public void Delete()
    {
        if (File.Exists(path))
            File.Delete(path);
    }
}
