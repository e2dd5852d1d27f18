using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.Teltetec;

public class GetCardlesResponse
{
    /// <summary>
    /// Defaults to empty, so a response with no quizzes still serializes as an empty array.
    /// </summary>
    [JsonPropertyName("quizzes")]
    public List<TeltetecQuiz> Quizzes { get; init; } = new();
}

/// <summary>
/// Fire-and-forget request to record that the user answered a teltetec correctly.
/// Returns empty 200 — the client has already persisted its own state locally
/// and rendered its own result card, so we never return synthesized stats from
/// the same DB transaction we did (replication lag would make those stats lie).
/// </summary>
public class SubmitTeltetecAnswerRequest
{
    /// <summary>
    /// The server-known <c>TeltetecQuiz.Id</c>. Server validates it against its
    /// own enabled-quiz list and 404s if the quiz no longer exists.
    /// </summary>
    [JsonPropertyName("quizId")]
    public int QuizId { get; init; }
}

/// <summary>
/// Request to record a teltetec result. Returns TeltetecResultResponse with stats.
/// </summary>
public class SubmitTeltetecResultRequest
{
    /// <summary>
    /// Both strings default to null-forgiving null, so a body that omits them deserializes with
    /// null despite the non-nullable type.
    /// </summary>
    [JsonPropertyName("teltetecId")]
    public string TeltetecId { get; init; } = null!;

    [JsonPropertyName("submittedAnswer")]
    public string SubmittedAnswer { get; init; } = null!;

    [JsonPropertyName("isCorrect")]
    public bool IsCorrect { get; init; }

    /// <summary>
    /// Marked required, so deserialization fails when correctAnswer is missing.
    /// </summary>
    [JsonPropertyName("correctAnswer")]
    public required string CorrectAnswer { get; init; }
}
