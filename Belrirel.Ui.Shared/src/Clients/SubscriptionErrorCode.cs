using System.Collections.Generic;
using System.Net;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Reads the <c>kebab</c> error code off a <c>ConflictWith409Error</c> (a 409 whose
/// inner error carries the code names) — the entitlement outcomes
/// active-exists / tier-in-use / payment-required.
/// </summary>
public static class SubscriptionErrorCode
{
    /// <summary>The first kebab code of a 409 whose inner error carries names, else null.</summary>
    public static string? Of(ApiError? error)
    {
        // A code comes only from a 409 whose inner error is ApiErrorNames with at least one name.
        // Later names are ignored, and an empty list gives null.
        if (error is { StatusCode: HttpStatusCode.Conflict }
            && ((BelrirelError)error).InnerError is ApiErrorNames { Names: IReadOnlyList<string> names }
            && names.Count >= 1)
            return names[0];
        return null;
    }
}
