/*
 * Each Create call builds a new SimManager, and all of them share the logger passed in at
 * construction.
 */
using Microsoft.Extensions.Logging;

namespace Belrirel.Core.Utilities;

public class SimManagerFactory
{
    private readonly ILogger<SimManager> _logger;

    public SimManagerFactory(ILogger<SimManager> logger)
    {
        _logger = logger;
    }

    public SimManager Create()
    {
        return new SimManager(_logger);
    }
}
