/*
 * A current plan access snapshot, a Changed event, and catalog loading.
 */
namespace Belrirel.Ui.Shared.Paywall;

public interface IPlanAccess
{
    PlanAccessSnapshot Current { get; }

    event EventHandler? Changed;

    void EnsureCatalogue();

    Task<PlanCatalog> GetCatalogAsync(CancellationToken cancellationToken);
}
