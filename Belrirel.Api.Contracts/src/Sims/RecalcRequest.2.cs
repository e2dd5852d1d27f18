/*
 * Recalculation request for a sim library and preflop sim at one stack, with Street, Action and
 * Size lists. Every member is required, so deserializing a body that omits one fails.
 */
namespace Belrirel.Api.Contracts.Sims;

public sealed record RecalcRequest
{
    public required System.Guid SimLibraryId { get; init; }
    public required System.Guid PreflopSimInfoId { get; init; }
    public required int Stack { get; init; }
    public required System.Collections.Generic.List<int> Street { get; init; }
    public required System.Collections.Generic.List<int> Action { get; init; }
    public required System.Collections.Generic.List<double> Size { get; init; }
}
