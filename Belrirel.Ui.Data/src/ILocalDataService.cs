/*
 * Contract for the app's local store: the current account, the current group, and saving, listing
 * and removing sessions tied to them.
 */
using Poker.Utility;

namespace Belrirel.Ui.Data;

public interface ILocalDataService
{
    public Account? GetCurrentAccount();
    public bool SetNewAccount(Guid id, string username, string securityHash);
    public string GetUsername();
    public Guid GetUserId();
    public Guid GetCurrentGroupId();
    public List<Session> GetMySessions();
    public List<Session> GetOtherSessions();
    public void StoreSession(Guid id, SessionState sessionState, int sessionStage);
    public void RemoveSession(Guid id);
}
