/*
 * Two async local database operations, update and seed from production, each returning a Result
 * typed with BelrirelError.
 */
using System.Threading.Tasks;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Setup;

public interface ILocalDatabaseUpdateService
{
    Task<Result<BelrirelError>> UpdateDatabase();

    Task<Result<BelrirelError>> SeedFromProductionAsync();
}
