/*
 * Handles a session-expired event by showing at most one prompt at a time. It logs the user out,
 * shows an alert, and then opens a login request unless a login happened in the meantime. The
 * account deletion flow can claim the event first, both when the event arrives and again when the
 * scheduled work runs. Work is handed to a schedule delegate, which the public constructor sets to
 * post to the Avalonia UI thread.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Threading;
using Belrirel.Ui.Features.Account;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Main;

public sealed class SessionExpiredPrompt
{
    private readonly IInteractionService _interactions;
    private readonly UserSessionManager _sessions;
    private readonly IAccountDeletionFlow _deletionFlow;
    private readonly ILogger<SessionExpiredPrompt> _logger;
    private readonly Action<Func<Task>> _schedule;
    /// <summary>
    /// Blocks overlapping prompts; it is true only while the try block of ShowAsync runs.
    /// </summary>
    private bool _active;

    public SessionExpiredPrompt(
        IInteractionService interactions,
        UserSessionManager sessions,
        IAccountDeletionFlow deletionFlow,
        ILogger<SessionExpiredPrompt> logger)
        : this(
            interactions,
            sessions,
            deletionFlow,
            logger,
            schedule: work => Dispatcher.UIThread.Post(() => work()))
    {
    }

    /// <summary>
    /// Scheduling is injectable; the public constructor posts work to the Avalonia thread.
    /// </summary>
    internal SessionExpiredPrompt(
        IInteractionService interactions,
        UserSessionManager sessions,
        IAccountDeletionFlow deletionFlow,
        ILogger<SessionExpiredPrompt> logger,
        Action<Func<Task>> schedule)
    {
        _interactions = interactions;
        _sessions = sessions;
        _deletionFlow = deletionFlow;
        _logger = logger;
        _schedule = schedule;
    }

    // Account deletion may claim the event first; otherwise the prompt is scheduled on the UI thread.
    public void OnSessionExpired()
    {
        if (_deletionFlow.TryDeferSessionExpiredPrompt())
            return;

        _schedule(ShowAsync);
    }

    public async Task ShowAsync()
    {
        // Repeated here because ShowAsync is public and runs later than OnSessionExpired, so the
        // deletion flow gets a second chance to claim the event.
        if (_deletionFlow.TryDeferSessionExpiredPrompt())
            return;

        // A prompt already open, or a session that is still or again logged in, makes this event a
        // no-op.
        if (_active || _sessions.IsLoggedIn)
            return;

        _active = true;
        try
        {
            await _sessions.Logout();
            await _interactions.AlertAsync("Session expired", "Your session has expired. Please sign in again.");

            // The user may have logged in while the alert was shown; in that case no login request
            // is opened.
            if (_sessions.IsLoggedIn)
                return;

            var loginMediator = _interactions.CreateRequestMediator<LoginViewModel>();
            await _interactions.RequestAsync(loginMediator, true);
        }
        catch (OperationCanceledException)
        {
            // App closing mid-prompt.
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Session-expired prompt failed");
        }
        finally
        {
            // Reset even after a failure or a cancellation, so a later expiry can prompt again.
            _active = false;
        }
    }
}
