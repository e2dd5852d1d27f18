/*
 * Implements the local store over a LocalDbContext. The current account and the current group are
 * each whichever row has the latest LastActive, and session reads and writes are scoped through
 * them. Every write calls SaveChanges at once rather than batching.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Poker.Utility;

namespace Belrirel.Ui.Data;

public class LocalDataService(LocalDbContext context) : ILocalDataService
{
    /// <summary>
    /// Null when the table is empty; GetUsername and GetUserId then fall back to empty values.
    /// </summary>
    public Account? GetCurrentAccount()
    {
        return context.Accounts.OrderByDescending(a => a.LastActive).FirstOrDefault();
    }

    public bool SetNewAccount(Guid id, string username, string securityHash)
    {
        var account = new Account
        {
            Id = id,
            Username = username,
            SecurityHash = securityHash,
            LastActive = DateTime.Now
        };
        context.Accounts.Add(account);
        // True when SaveChanges wrote at least one row, here the new account.
        return context.SaveChanges() > 0;
    }

    public string GetUsername()
    {
        return GetCurrentAccount()?.Username ?? string.Empty;
    }

    public Guid GetUserId()
    {
        return GetCurrentAccount()?.Id ?? Guid.Empty;
    }

    /// <summary>
    /// Picks the newest group; on an empty table it creates and saves one with a time-ordered
    /// version 7 Guid, so the first call writes.
    /// </summary>
    public Guid GetCurrentGroupId()
    {
        var groups = context.Groups.OrderByDescending(g => g.LastActive).ToList();
        if (groups.Count == 0)
        {
            var newGroup = new Group { Id = Guid.CreateVersion7(), LastActive = DateTime.Now };
            context.Groups.Add(newGroup);
            context.SaveChanges();
            return newGroup.Id;
        }

        return groups.First().Id;
    }

    public List<Session> GetMySessions()
    {
        // Sessions are read as rows of the Sessions table that belong to the current account.
        var userId = GetUserId();
        return context.Sessions
            .Include(s => s.Account)
            .Where(s => s.Account.Id == userId)
            .ToList();
    }

    public List<Session> GetOtherSessions()
    {
        // Sessions owned by any other account but tied to the current group.
        return context.Sessions
            .Include(s => s.Account)
            .Where(s => s.Account.Id != GetUserId())
            .Where(s => s.GroupId == GetCurrentGroupId())
            .ToList();
    }

    public void StoreSession(Guid id, SessionState sessionState, int sessionStage)
    {
        // The null-forgiving current account means an account must already exist, for example via
        // SetNewAccount, before storing.
        var state = new Session { Id = id, GroupId = GetCurrentGroupId(), Account = GetCurrentAccount()!, State = sessionState, Stage = sessionStage };
        context.Sessions.Add(state);
        context.SaveChanges();
    }

    public void RemoveSession(Guid id)
    {
        // An unknown id is a no-op and saves nothing.
        var session = context.Sessions.FirstOrDefault(s => s.Id == id);
        if (session is not null)
        {
            context.Sessions.Remove(session);
            context.SaveChanges();
        }
    }
}
