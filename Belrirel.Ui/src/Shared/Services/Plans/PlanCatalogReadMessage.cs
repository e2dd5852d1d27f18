using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// A plan catalogue has been read again.
/// </summary>
/// <param name="Api">The service the catalogue was read from.</param>
/// <param name="Catalog">The catalogue the service currently serves.</param>
public sealed record PlanCatalogReadMessage(Uri Api, PlanCatalog Catalog);
