using System;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>
/// Represents a request to submit an answer to a teltetec question.
/// </summary>
/// <param name="TeltetecId">The unique identifier of the teltetec being answered.</param>
/// <param name="QuestionId">The unique identifier of the question being answered.</param>
/// <param name="AnswerId">The unique identifier of the selected answer.</param>
public sealed record SubmitTeltetecAnswerRequest(
    [property: Required]
    Guid TeltetecId,
    [property: Required]
    Guid QuestionId,
    [property: Required]
    Guid AnswerId
) : RequestBase;
