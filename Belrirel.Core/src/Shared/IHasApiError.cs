using Belrirel.Results;

namespace Belrirel.Core.Shared;

/// <summary>
/// An exception or result that carries the API error behind it.
/// </summary>
public interface IHasApiError
{
    ApiError? ApiError { get; }
}
