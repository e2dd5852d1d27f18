namespace Belrirel.Core.ApiContracts;

/// <summary>
/// Marks a type as the body of a request to the Belrirel API.
/// </summary>
public interface IBelrirelApiRequest;

/// <summary>
/// Marks a request whose endpoint answers with <typeparamref name="TResponse"/>.
/// </summary>
public interface IBelrirelApiRequest<TResponse> : IBelrirelApiRequest
    where TResponse : IBelrirelApiResponse;

/// <summary>
/// Marks a type as the body of a response from the Belrirel API.
/// </summary>
public interface IBelrirelApiResponse;
