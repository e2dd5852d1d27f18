/*
 * Hosted service whose only work is logging one line when the host starts and one when it stops;
 * it holds no state beyond the injected logger.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Desktop
{
    public class HostedBackgroundService : IHostedService
    {
        private readonly ILogger<HostedBackgroundService> _logger;

        public HostedBackgroundService(ILogger<HostedBackgroundService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Marked async but awaits nothing, so each method completes synchronously right after
        /// logging.
        /// </summary>
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("BackgroundService started.");
        }

        public async Task StopAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("BackgroundService ended.");
        }
    }
}
