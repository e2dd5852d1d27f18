using System;
using System.Collections.Generic;
using System.Linq;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Carries the names a validation error lists, so a caller can branch on "which name"
/// without walking the reasons again. It holds <i>every</i> listed name, not only the first.
/// It rides on an <see cref="ApiError"/> as its <see cref="BelrirelError.InnerError"/>.
/// </summary>
public sealed record ApiErrorNames(IReadOnlyList<string> Names) : BelrirelError(string.Join(", ", Names), null, null)
{
    /// <summary>
    /// <see langword="true"/> when the error listed <paramref name="name"/>, compared with
    /// <c>OrdinalIgnoreCase</c>. False when the error carries no names.
    /// </summary>
    public static bool Carries(ApiError error, string name) =>
        error.InnerError is ApiErrorNames names
        && names.Names.Contains(name, StringComparer.OrdinalIgnoreCase);
}
