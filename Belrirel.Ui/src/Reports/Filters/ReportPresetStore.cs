using System.Collections.ObjectModel;
using System.Threading;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;

namespace Belrirel.Ui.Features.Reports.Filters;

/// <summary>
/// Preset-store voor het rapport-filterscherm: de ingebouwde
/// sim-presets (<see cref="ReportFilterPreset.BuiltIn"/>, altijd) plus de
/// custom presets die de gebruiker opsloeg — die
/// worden via <see cref="UserConfig"/> persistent opgeslagen
/// (<see cref="ReportSettings.Presets"/>), zoals ieder andere instelling.
/// Ook pure in-memory instantie (zonder constructor-arg)
/// blijft werken voor tests/demo, er wordt dan niets opgeslagen.
/// </summary>
public sealed class ReportPresetStore
{
    /// <summary>
    /// Built-ins always come first. Saved presets follow in stored order, then in the order they
    /// were saved.
    /// </summary>
    public ObservableCollection<ReportFilterPreset> Presets { get; } =
        [.. ReportFilterPreset.BuiltIn];

    public ReportPresetStore()
    {
    }

    /// <summary>
    /// Met de Config-section (<see cref="ReportSettings"/>): laadt eerder
    /// opgeslagen custom presets en schrijft nieuwe/verwijderde presets terug
    /// via <see cref="UserConfig.SaveSettings"/>. Zonder Config-section (de
    /// default-constructor) → volledig in-memory, niets opgeslagen.
    /// </summary>
    public ReportPresetStore(ReportSettings settings)
    {
        _settings = settings;

        // Null entries, invalid entries and entries that filter nothing are skipped. The next
        // Persist rewrites the list from Presets, so skipped entries are then dropped from the
        // settings.
        foreach (ReportFilterPreset preset in settings.Presets.OfType<ReportPresetSetting>().Select(FromSetting).OfType<ReportFilterPreset>())
        {
            Presets.Add(preset);
        }
    }

    /// <summary>
    /// Voegt een custom preset toe op basis van het board-filter en de
    /// hand-filter.
    /// </summary>
    public ReportFilterPreset Save(string label, ReportBoardFilterState board, ReportHandFilterState hands)
    {
        // A new id is made on every save, so saving the same filters twice gives two presets.
        ReportFilterPreset preset = new(
            Id: Guid.NewGuid().ToString("N"),
            Label: label.Trim(),
            Board: board,
            IsBuiltIn: false)
        {
            Hands = hands,
        };

        Presets.Add(preset);
        Persist();
        return preset;
    }

    /// <summary>
    /// Verwijdert een custom preset — zie
    /// <see cref="ReportPresetOption.IsRemovable"/>. No-op + <c>false</c> voor
    /// onbekende ids en ingebouwde presets.
    /// </summary>
    public bool Remove(string id)
    {
        // Built-ins are excluded here, so an id that matches one still returns false.
        ReportFilterPreset? preset = Presets.FirstOrDefault(p => p.Id == id && !p.IsBuiltIn);

        if (preset is null || !Presets.Remove(preset))
        {
            return false;
        }

        Persist();
        return true;
    }

    private readonly ReportSettings? _settings;

    private void Persist()
    {
        // The parameterless constructor leaves _settings null, so nothing is written.
        if (_settings is null)
        {
            return;
        }

        // The whole custom list is replaced each time. Built-ins are never stored, because the
        // constructor always adds them from BuiltIn.
        _settings.Presets = [.. Presets
            .Where(p => !p.IsBuiltIn)
            .Select(ToSetting)];

        UserConfig.SaveSettings(CancellationToken.None);
    }

    /// <summary>
    /// Enums are stored by name and sorted, so the stored order does not depend on set iteration
    /// order.
    /// </summary>
    internal static ReportPresetSetting ToSetting(ReportFilterPreset preset) => new()
    {
        Id = preset.Id,
        Label = preset.Label,
        Pairing = Names(preset.Board.Pairing),
        Tone = Names(preset.Board.Tone),
        Connectivity = Names(preset.Board.Connectivity),
        HighCards = Labels(preset.Board.HighCards),
        MidCards = Labels(preset.Board.MidCards),
        LowCards = Labels(preset.Board.LowCards),
        Made = Names(preset.Hands.Made),
        Draw = Names(preset.Hands.Draw),
        CombineWithOr = preset.Hands.CombineWithOr,
    };

    internal static ReportFilterPreset? FromSetting(ReportPresetSetting setting)
    {
        if (string.IsNullOrWhiteSpace(setting.Id) || string.IsNullOrWhiteSpace(setting.Label))
        {
            return null;
        }

        ReportBoardFilterState board = new()
        {
            Pairing = Values<ReportBoardPairing>(setting.Pairing),
            Tone = Values<ReportBoardTone>(setting.Tone),
            Connectivity = Values<ReportBoardConnectivity>(setting.Connectivity),
            HighCards = Ranks(setting.HighCards),
            MidCards = Ranks(setting.MidCards),
            LowCards = Ranks(setting.LowCards),
        };

        ReportHandFilterState hands = new()
        {
            Made = Values<ReportMadeCategory>(setting.Made),
            Draw = Values<ReportDrawCategory>(setting.Draw),
            CombineWithOr = setting.CombineWithOr,
        };

        // A preset that would filter nothing is dropped, including one whose stored names were all
        // unknown.
        if (board.IsEmpty && hands.IsEmpty)
        {
            return null;
        }

        return new ReportFilterPreset(setting.Id, setting.Label, board, IsBuiltIn: false)
        {
            Hands = hands,
        };
    }

    /// <summary>Enum-waarden → string-namen, gesorteerd.</summary>
    private static List<string> Names<T>(IEnumerable<T> values) where T : struct, Enum =>
        [.. values.OrderBy(v => v).Select(v => v.ToString())];

    /// <summary>String-namen → enum-waarden; onbekende namen overgeslagen.</summary>
    private static HashSet<T> Values<T>(IEnumerable<string>? names) where T : struct, Enum
    {
        HashSet<T> values = [];

        foreach (string name in names ?? [])
        {
            // Names must match exactly, as ToString writes them. IsDefined rejects parsed values
            // that are not declared members, such as plain numbers.
            if (Enum.TryParse<T>(name, ignoreCase: false, out T value) && Enum.IsDefined(value))
            {
                values.Add(value);
            }
        }

        return values;
    }

    /// <summary>Rank → display-label voor opslag ("A" is leesbaarder dan 14).</summary>
    private static List<string> Labels(IEnumerable<int> ranks) =>
        [.. ranks.OrderByDescending(r => r).Select(ReportBoardTexture.RankLabel)];

    /// <summary>Label → rank; onbekende labels overgeslagen.</summary>
    private static HashSet<int> Ranks(IEnumerable<string>? labels) =>
        [.. (labels ?? [])
            .OfType<string>()
            .Select(ReportBoardTexture.RankValue)
            .Where(rank => rank > 0)];
}
