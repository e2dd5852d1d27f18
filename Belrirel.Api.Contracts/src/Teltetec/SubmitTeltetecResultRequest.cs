using System;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>
/// Represents a request to submit the completed result of a teltetec.
/// </summary>
/// <param name="TeltetecId">The unique identifier of the teltetec that was completed.</param>
/// <param name="Score">Number of correct answers, from 0 to the total number of questions in the teltetec.</param>
public sealed record SubmitTeltetecResultRequest(
    [property: Required]
    Guid TeltetecId,
    [property: Required, Range(0, int.MaxValue)]
    int Score
) : RequestBase;
