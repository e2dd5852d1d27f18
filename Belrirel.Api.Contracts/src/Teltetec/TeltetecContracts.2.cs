/*
 * GetCardlesResponse lists TeltetecQuiz entries. The answer request reports the attempts and the
 * win for one quiz, and the result request carries an attempts array, a streak, a time zone and a
 * UTC completion time.
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.Teltetec;

public class GetCardlesResponse
{
    public List<TeltetecQuiz> Quizes { get; set; } = new();
}

public class SubmitTeltetecAnswerRequest
{
    public int Attempts { get; set; }
    public bool IsWin { get; set; }
    public Guid QuizId { get; set; }
}

public class SubmitTeltetecResultRequest
{
    public int[] Attempts { get; set; } = [];
    public int Streak { get; set; }
    public string Timezone { get; set; } = null!;
    public DateTime CompletionTimeUtc { get; set; }
}
