/*
 * Backs the blitz page by handing auth requests to a BlitzAuthSessionProvider built from the user
 * session manager. A version counter is bumped whenever the route is released or the user signs in
 * or out. For sign-in and sign-out, SessionEnded is also raised on the UI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Results;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Utilities.UserSessions;
using Supabase.Gotrue.Constants;

namespace Belrirel.Ui.Features.Blitz;

[PageRoute("blitz", typeof(RouteState), typeof(BlitzView), null, null)]
public partial class BlitzViewModel : PageViewModelBase
{
	private readonly BlitzAuthSessionProvider _auth;
	private readonly ILauncherService _launcherService;
	/// <summary>
	/// The counter is only changed through Interlocked and read through Volatile, so AuthVersion is
	/// current on any thread.
	/// </summary>
	private int _authVersion;

	public int AuthVersion => Volatile.Read(ref _authVersion);

	public event EventHandler? SessionEnded;

	public BlitzViewModel(UserSessionManager sessionManager, ILauncherService launcherService)
	{
		BreadcrumbLabel = "Blitz";
		_auth = new BlitzAuthSessionProvider(sessionManager);
		_launcherService = launcherService;
	}

	public Task<Result<BlitzAuthResponse, string>> GetAuthResponseAsync(BlitzAuthRequest request, CancellationToken token)
		=> _auth.GetResponseAsync(request, token);

	public override ValueTask OnRouteReleased()
	{
		Interlocked.Increment(ref _authVersion);
		_auth.Dispose();
		return ValueTask.CompletedTask;
	}

	protected override void OnAuthChanged(AuthState state)
	{
		if (state is AuthState.SignedIn or AuthState.SignedOut)
		{
			Interlocked.Increment(ref _authVersion);
			// The counter is bumped before the event is posted, so handlers running later on the
			// UI thread see the new version. Other auth states raise nothing.
			Dispatcher.UIThread.Post(() => SessionEnded?.Invoke(this, EventArgs.Empty));
		}
	}

	[RelayCommand]
	private void GoBack()
	{
		NavigationRequestMessage.DrillsLanding.Send();
	}

	[RelayCommand]
	private async Task OpenInBrowser()
	{
		await _launcherService.LaunchUriAsync(BlitzHost.Current.GameUri);
	}
}
