namespace Belrirel.Ui.Features.Account;

/// <summary>
/// Runs the account deletion dialog, one at a time, and holds back a session-expired prompt
/// while it is open.
/// </summary>
public interface IAccountDeletionFlow
{
	bool IsOpen { get; }

	bool TryDeferSessionExpiredPrompt();

	Task<bool> RunAsync(
		Belrirel.Ui.Shared.Dialogs.IInteractionService interactions,
		AccountDeletionViewModel dialog,
		Func<Task> afterDeletion);
}
