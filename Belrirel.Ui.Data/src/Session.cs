/*
 * Session entity; the GroupId index backs filtering by current group, and State is persisted as a
 * JSON string.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using Poker.Utility;

namespace Belrirel.Ui.Data;

[Index(nameof(GroupId))]
public record Session
{
    [Key]
    [MaxLength(36)]
    public Guid Id { get; set; }
    [MaxLength(36)]
    public Guid GroupId { get; set; }
    public Account Account { get; set; } = null!;
    public Group Group { get; set; } = null!;
    public SessionState State { get; set; } = null!;
    public int Stage { get; set; }
}
