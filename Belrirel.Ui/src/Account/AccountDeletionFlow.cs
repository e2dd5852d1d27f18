using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Account;

/// <summary>
/// Owns the one-open-dialog guarantee for account deletion.
/// While the dialog is open, a session-expired prompt is deferred rather than
/// shown; once the dialog closes without a deletion, the owed prompt is sent.
/// A second open while one is running is declined.
/// </summary>
public sealed class AccountDeletionFlow : IAccountDeletionFlow
{
	private readonly object _gate = new();
	private bool _open;
	private bool _promptOwed;

	public bool IsOpen
	{
		get
		{
			lock (_gate)
			{
				return _open;
			}
		}
	}

	public bool TryDeferSessionExpiredPrompt()
	{
		lock (_gate)
		{
			if (!_open)
			{
				return false;
			}
			_promptOwed = true;
			return true;
		}
	}

	public async Task<bool> RunAsync(
		IInteractionService interactions,
		AccountDeletionViewModel dialog,
		Func<Task> afterDeletion)
	{
		// Check and set happen under one lock so two concurrent opens cannot both get through.
		lock (_gate)
		{
			if (_open)
			{
				return false;
			}
			_open = true;
			// Cleared on open so a flag left over from an earlier run cannot carry into this one.
			_promptOwed = false;
		}

		// Declared outside the try so the finally can see whether the dialog reported a deletion.
		var deleted = false;
		try
		{
			deleted = await interactions.RequestAsync(dialog, DialogPlacements.FillOnSmall);
			if (deleted)
			{
				await afterDeletion();
			}
			return deleted;
		}
		finally
		{
			bool owe;
			lock (_gate)
			{
				// Owed only if a prompt was deferred during this run and neither the result nor
				// the dialog shows a deletion.
				owe = _promptOwed && !deleted && !dialog.IsDeleted;
				_promptOwed = false;
				_open = false;
			}

			// IsDeleted keeps the prompt out when the window was closed after a
			// success: the user just deleted the account and is already aware of it.
			if (owe)
			{
				// Sent after _open is cleared, so a receiver that checks IsOpen or tries to defer
				// again finds the flow closed.
				CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new SessionExpiredMessage());
			}
		}
	}
}
