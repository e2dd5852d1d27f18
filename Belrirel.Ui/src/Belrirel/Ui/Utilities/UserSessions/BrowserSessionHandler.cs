/*
 * Persists the GoTrue session for the browser build by serializing it into one fixed
 * browser-storage entry and reading it back on load. Every storage or serialization failure is
 * logged and swallowed, so saving and destroying never throw and loading falls back to null, the
 * same result as an absent or empty entry.
 */
using System;
using System.Runtime.Versioning;
using Belrirel.Ui.Shared.Utilities;
using Serilog;
using Supabase.Gotrue;
using Supabase.Gotrue.Interfaces;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Marks the type browser-only so the platform compatibility analyzer flags calls from other
/// targets.
/// </summary>
[SupportedOSPlatform("browser")]
public class BrowserSessionHandler : IGotrueSessionPersistence<Session>
{
    private const string _cacheKey = ".gotrue.cache";

    public void SaveSession(Session session)
    {
        try
        {
            var serialized = SessionStoreSerializer.Serialize(session);
            BrowserStorage.SetItem(_cacheKey, serialized);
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
            BrowserStorage.RemoveItem(_cacheKey);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to destroy GoTrue session");
        }
    }

    public Session? LoadSession()
    {
        try
        {
            var serialized = BrowserStorage.GetItem(_cacheKey);
            if (string.IsNullOrEmpty(serialized))
            {
                return null;
            }

            return SessionStoreSerializer.Deserialize(serialized);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to load GoTrue session");
            return null;
        }
    }
}
