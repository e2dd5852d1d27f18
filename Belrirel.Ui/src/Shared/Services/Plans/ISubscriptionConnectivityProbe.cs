using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Whether the device currently reaches the service host. The plan management dialog offers
/// retry on a failed action only when the host is reachable, so a genuine network drop blocks a
/// retry while any upstream-charge or billing failure stays retryable. Must attach no
/// authorisation, so a 401 or 403 reads as a reachable host.
/// </summary>
public interface ISubscriptionConnectivityProbe
{
	/// <summary>
	/// The token has no default, so every caller must pass one.
	/// </summary>
	Task<bool> IsOnlineAsync(CancellationToken cancellationToken);
}
