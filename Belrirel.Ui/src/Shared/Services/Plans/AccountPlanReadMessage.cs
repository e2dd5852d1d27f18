using Belrirel.Api.Contracts.Account.Plans;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// The account plan has been read again.
/// </summary>
/// <param name="Plan">The account's current plan and its usage.</param>
public sealed record AccountPlanReadMessage(GetAccountPlanResponse Plan);
