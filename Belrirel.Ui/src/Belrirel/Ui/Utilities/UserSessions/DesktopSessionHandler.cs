/*
 * Persists the GoTrue session for the desktop build in a cache file under the user's local
 * application data folder, delegating reading and writing to one SessionFileStore. Each operation
 * logs and swallows exceptions, so a failed save or delete is invisible to the caller and a failed
 * load returns null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Serilog;
using Supabase.Gotrue;
using Supabase.Gotrue.Interfaces;

namespace Belrirel.Ui.Utilities.UserSessions;

public class DesktopSessionHandler : IGotrueSessionPersistence<Session>
{
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "SessionFileStore is a small struct that doesn't need disposal")]
    private readonly SessionFileStore _store = new(
        Path.Join(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BelrirelPoker", ".gotrue.cache"));

    public void SaveSession(Session session)
    {
        try
        {
            _store.Save(session);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to save GoTrue session");
        }
    }

    public void DestroySession()
    {
        try
        {
            _store.Delete();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to delete GoTrue session");
        }
    }

    public Session? LoadSession()
    {
        try
        {
            return _store.Load();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to load GoTrue session");
            return null;
        }
    }
}
