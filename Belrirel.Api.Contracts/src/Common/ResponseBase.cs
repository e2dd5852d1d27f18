namespace Belrirel.Api.Contracts.Common;

/// <summary>
/// Base of the API's response bodies.
/// </summary>
public abstract class ResponseBase;
