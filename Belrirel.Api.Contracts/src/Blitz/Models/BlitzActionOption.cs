/*
 * Pairs an action key with its display label; both default to empty strings.
 */
namespace Belrirel.Api.Contracts.Blitz.Models;

public class BlitzActionOption
{
    public String Key { get; set; } = "";
    public String Label { get; set; } = "";
}
