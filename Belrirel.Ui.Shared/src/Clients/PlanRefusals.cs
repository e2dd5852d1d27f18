using System;
using System.Net;
using Belrirel.Core.Shared;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Detection and accessors for the 402 plan-capability refusals. The
/// server emits 402 (body <c>error: "plan-capability-required"</c>) when a call
/// needs a capability its plan lacks — see <c>PlanCapability</c>. That is distinct
/// from 401 (tenancy) and 403 (authorization), which carry no capability.
/// </summary>
/// <remarks>
/// Read the capability off the <see cref="ApiError"/> (or an exception carrying
/// one), never off the wire here: the client's response-error mapping owns the
/// parsing and exposes it via the error's <c>Exception</c> /
/// <see cref="PlanCapabilityRefusalException"/>. Internal app-engine calls surface
/// a thrown <see cref="PlanCapabilityRefusalException"/> instead, which derives
/// from <c>Exception</c> (not <c>ApiException</c>) and so never reaches a typed
/// client's ApiError path — it must be caught before/instead of <c>ApiError</c>.
/// Internal app-engine catch sites must ALSO catch
/// <c>PlanCapabilityRefusalException</c>, or it escapes as a raw fault.
/// </remarks>
public static class PlanRefusals
{
    public const string CapabilityHeader = "X-Belrirel-Capability";

    /// <summary>Max wrap-depth to walk. Defends against a
    /// pathological/cyclic graph; real depth is 3-5.</summary>
    private const int MaxDepth = 16;

    /// <summary>True when <paramref name="error"/> is a 402 plan-capability refusal.</summary>
    public static bool IsPlanRefusal(ApiError error)
        => error?.StatusCode == HttpStatusCode.PaymentRequired;

    /// <summary>The capability the plan lacked (<c>PlanCapabilities</c> enum name),
    /// or <c>null</c> when not a plan refusal or the capability isn't identifiable.</summary>
    public static string? CapabilityOf(ApiError? error)
        => error is null ? null : FindInError(error, 0);

    public static string? CapabilityOf(Exception exception) => FindInException(exception, 0);

    // A plan refusal can reach the client wrapped one layer per server handler that
    // catches-and-remaps. The root fault and its marker are preserved verbatim, just
    // nested in fresh shells. Walk INWARD: the error's exception, then each inner
    // fault. Bounded so a cyclic graph can't hang the UI.
    private static string? FindInError(ApiError error, int depth)
    {
        if (depth > MaxDepth) return null;
        // Each nested error costs two depth steps, one here and one for its exception, so at most
        // eight error shells are searched. The cast requires every ApiError here to be a
        // BelrirelError.
        return FindInException(((BelrirelError)error).Exception, depth + 1);
    }

    private static string? FindInException(Exception? exception, int depth)
    {
        // A null exception ends the walk. Past MaxDepth the search stops and reports no capability
        // rather than recursing further.
        if (exception is null || depth > MaxDepth) return null;
        // This is checked before the nested-error search, so the outermost refusal in the chain
        // decides the capability.
        if (exception is PlanCapabilityRefusalException planRefusal) return planRefusal.Capability;

        // A genuine upstream ApiError (nested shell) carried by an exception that
        // exposes it: search that error first, then fall back to the inner exception.
        if (exception is IHasApiError { ApiError: { } upstream } && FindInError(upstream, depth + 1) is { } found) return found;
        // This is also reached when the nested error yielded no capability, so a shell's inner
        // exception is still searched.
        return FindInException(exception.InnerException, depth + 1);
    }
}
