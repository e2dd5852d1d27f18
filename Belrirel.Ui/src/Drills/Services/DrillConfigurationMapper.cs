/*
 * Converts drill configurations between the local model and the API's request and DTO shapes, in
 * both directions. Going out, the create request carries the local Id as ClientConfigId, but the
 * update request does not. Coming in, FromDto picks a local Id and then calls ApplyDto, which also
 * updates existing local rows in place. Collections are copied with spreads, so the two sides
 * never share a list.
 */
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Ui.Data.Models.Drills;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Maps drill configurations between the local SQLite row and the API contract the cloud exposes.
/// </summary>
public static class DrillConfigurationMapper
{
    public static CreateDrillConfigurationRequest ToCreateRequest(DrillConfiguration config) => new()
    {
        ClientConfigId = config.Id,
        Name = config.Name,
        SimLibraryId = config.SimLibraryId,
        PokerSimIds = [.. config.PokerSimIds],
        ForcedNodeId = config.ForcedNodeId,
        IsPostflop = config.PreflopOrPostflop == Belrirel.Core.Drills.PreflopOrPostflop.Postflop,
        HeroPosition = config.HeroPosition,
        VillainPosition = config.VillainPosition,
        EndPoint = config.EndPoint,
        PreflopHands = [.. config.PreflopHands],
        FlopFilter = config.FlopFilter
    };

    public static UpdateDrillConfigurationRequest ToUpdateRequest(DrillConfiguration config) => new()
    {
        Name = config.Name,
        SimLibraryId = config.SimLibraryId,
        PokerSimIds = [.. config.PokerSimIds],
        ForcedNodeId = config.ForcedNodeId,
        IsPostflop = config.PreflopOrPostflop == Belrirel.Core.Drills.PreflopOrPostflop.Postflop,
        HeroPosition = config.HeroPosition,
        VillainPosition = config.VillainPosition,
        EndPoint = config.EndPoint,
        PreflopHands = [.. config.PreflopHands],
        FlopFilter = config.FlopFilter
    };

    public static DrillConfiguration FromDto(DrillConfigurationDto dto)
    {
        var config = new DrillConfiguration
        {
            Id = dto.ClientConfigId ?? dto.Id
        };
        ApplyDto(config, dto);
        return config;
    }

    /// <summary>
    /// Overwrites a local configuration with the server's copy of the shared fields.
    /// </summary>
    public static void ApplyDto(DrillConfiguration target, DrillConfigurationDto dto)
    {
        // Marks the row as synced and linked to the server id, and overwrites every shared field
        // with the server's values.
        target.ServerConfigId = dto.Id;
        target.IsSynced = true;
        target.CreatedOn = dto.CreatedOn;
        target.UpdatedOn = dto.UpdatedOn;
        target.Name = dto.Name;
        // Always set to Local, the value a locally saved drill holds, whatever the local row held.
        target.SimStorageLocation = Belrirel.Core.Shared.StorageLocation.Local;
        target.SimLibraryId = dto.SimLibraryId;
        target.PokerSimIds = [.. dto.PokerSimIds];
        target.ForcedNodeId = dto.ForcedNodeId;
        target.PreflopOrPostflop = dto.IsPostflop
            ? Belrirel.Core.Drills.PreflopOrPostflop.Postflop
            : Belrirel.Core.Drills.PreflopOrPostflop.Preflop;
        target.HeroPosition = dto.HeroPosition;
        target.VillainPosition = dto.VillainPosition;
        target.EndPoint = dto.EndPoint;
        target.PreflopHands = [.. dto.PreflopHands];
        target.FlopFilter = dto.FlopFilter;
    }
}
