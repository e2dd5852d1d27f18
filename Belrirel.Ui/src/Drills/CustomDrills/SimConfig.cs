/*
 * Pairs a sim library id with a sim id and names the fixed pairs that the preset drill factory
 * references.
 */
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Shared;
using Belrirel.Core.Shared.Models;

namespace Belrirel.Ui.Features.Drills.CustomDrills;
/// <summary>
/// Record equality compares both Guids, so two configs match only when library and sim both agree.
/// </summary>
public record SimConfig(Guid LibraryId, Guid SimId);

public static class SimConfigs
{
    public static readonly SimConfig CashLowRake100Bb = new(
        Guid.Parse("13FA3CB9-556B-4DF1-505F-08DBCB7E35AA"),
        Guid.Parse("B4878C60-5C26-47E5-B6CC-08DBCB7E35C8"));

    /// <summary>
    /// Guid.Parse ignores case, so this lowercase text gives the same library id as
    /// CashLowRake100Bb.
    /// </summary>
    public static readonly SimConfig CashLowRake200Bb = new(
        Guid.Parse("13fa3cb9-556b-4df1-505f-08dbcb7e35aa"),
        Guid.Parse("f7c27ae7-5ae7-4e28-4ee0-08dc237d2672"));

    /// <summary>
    /// The MTT and spin pairs likewise share one library per format and differ only in sim id.
    /// </summary>
    public static readonly SimConfig Mtt20Bb = new(
        Guid.Parse("cb387d28-b0ac-4e23-3824-08dcd8f3c3da"),
        Guid.Parse("3d5fa472-fa44-4e6b-0c61-08dd56a35cc6"));

    public static readonly SimConfig Mtt40Bb = new(
        Guid.Parse("cb387d28-b0ac-4e23-3824-08dcd8f3c3da"),
        Guid.Parse("3a372afd-bfd1-49b4-0c5f-08dd56a35cc6"));

    public static readonly SimConfig Spin20Bb = new(
        Guid.Parse("ba77f142-768e-4d92-1463-08dc5980587d"),
        Guid.Parse("89ba5f8e-8558-4a01-c4dc-08dc59ee8e73"));

    public static readonly SimConfig Spin10Bb = new(
        Guid.Parse("ba77f142-768e-4d92-1463-08dc5980587d"),
        Guid.Parse("d77326d2-7942-4820-263b-08dc5fceeb37"));
}
