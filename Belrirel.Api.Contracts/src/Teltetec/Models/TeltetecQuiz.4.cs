/*
 * Describes a TeltetecQuiz: question and explanation, a used flag, expiry both as minutes and as a
 * DateTime, creation and update times, and answers that start as an empty array.
 */
using System;

namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecQuiz
{
    public Guid Id { get; set; }
    public Guid TeltetecId { get; set; }
    public string Question { get; set; } = default!;
    public string Explanation { get; set; } = default!;
    public bool IsUsed { get; set; }
    public int ExpiredInMinutes { get; set; }
    public DateTime ExpiredAt { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public TeltetecQuizAnswer[] Answers { get; set; } = Array.Empty<TeltetecQuizAnswer>();
}
