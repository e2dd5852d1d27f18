/*
 * Account entity; the LastActive index serves newest-account lookups, and the context stores its
 * Sessions list as one JSON string column.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Data;

[Index(nameof(LastActive))]
public record Account
{
    [Key]
    [MaxLength(36)]
    public Guid Id { get; set; }
    [MaxLength(24)]
    public string Username { get; set; } = null!;
    [MaxLength(64)]
    public string SecurityHash { get; set; } = null!;
    public DateTime LastActive { get; set; } = DateTime.Now;
    public List<Session> Sessions { get; set; } = [];
}
