/*
 * Seeds drill history with a requested number of hands and reports integer progress; CanSeed says
 * whether seeding can run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Drills.Services;

public interface IDrillHistorySeedService
{
	bool CanSeed { get; }

	Task<int> SeedAsync(int handCount, IProgress<int>? progress = null, CancellationToken token = default);
}
