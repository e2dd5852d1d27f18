/*
 * A quiz with its questions and publish flag, an optional description, picture and category, and
 * its creation and optional update times.
 */
using System;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecQuiz
{
    public Guid Id { get; set; }
    
    public string Name { get; set; } = null!;
    
    public string? Description { get; set; }
    
    public bool IsPublished { get; set; }
    
    public string? Picture { get; set; }
    
    public string? Category { get; set; }
    
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<TeltetecQuestion> Questions { get; set; } = new();
    
    public DateTime CreatedAt { get; set; }
    
    public DateTime? UpdatedAt { get; set; }
}
