using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Poker.Enums;
// Settings already live in the app's UserConfig, so this store only reads
// and writes settings like every other panel — no new store of its own.
using Config = Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// Custom Solve sizings, <b>backed by the app's UserConfig</b>
/// and kept to the Sim Resolver's model so its panel need
/// not know the config's classes — Settings is the place that surfaces
/// the same stored sizings for editing, both directions through the
/// shared fields.
/// <para>
/// The panel <b>borrows their features</b>: sim-edited sizes carry across
/// shared streets and a panel close or launch persists what was typed —
/// both ride the shared size-list field, so the solve panel and Settings
/// stay in sync.
/// </para>
/// </summary>
public sealed class CustomSolveSizingStore
{
    /// <summary>The postflop streets the block spans.</summary>
    private static readonly Street[] PostflopStreets = { Street.Flop, Street.Turn, Street.River };

    private readonly Func<Config> _config;

    /// <summary>Whether edits write the app's saved settings, or live
    /// only as long as the store does (tests, design-time).</summary>
    private readonly bool _isSaved;

    private CustomSolveSizingStore(Func<Config> config, bool isSaved)
    {
        _config = config;
        _isSaved = isSaved;
    }

    /// <summary>The app's saved Custom Solve sizings.</summary>
    public static CustomSolveSizingStore ForUserSettings()
    {
        // The lambda reads UserConfig.Settings.Browser.CustomSolve on every call rather than
        // capturing it once, so every read and write goes to whatever settings object is current
        // at that moment.
        return new CustomSolveSizingStore(() => UserConfig.Settings.Browser.CustomSolve, isSaved: true);
    }

    /// <summary>Sizings that live as long as the store does — the
    /// built-in defaults when no config is supplied.</summary>
    public static CustomSolveSizingStore InMemory(Config? config = null)
    {
        // A null config means the built-in defaults. The instance is captured once, so every later
        // read and edit for this store's lifetime shares that one object.
        Config kept = config ?? new Config();
        return new CustomSolveSizingStore(() => kept, isSaved: false);
    }

    /// <summary>In-memory defaults — for tests and design-time.</summary>
    public static CustomSolveSizingStore Defaults() => InMemory();

    /// <summary>The sizings of every shared postflop street from
    /// <paramref name="startStreet"/> — one entry per street. The
    /// panel's block length is this list's length.</summary>
    public IReadOnlyList<SimResolverStreetSizes> Streets(
        bool isOutOfPosition, Street startStreet)
        => PostflopStreets
            .Where(street => street >= startStreet)
            .Select(street => StreetSizes(isOutOfPosition, street))
            .ToList();

    /// <summary>One street's configured sizings for a seat, with the
    /// tree-owned allowances the panel does not ask for — the bet/raise
    /// donk distinction.</summary>
    private SimResolverStreetSizes StreetSizes(bool isOutOfPosition, Street street)
    {
        // Sizes are read from the config on every call, so the panel sees edits made in Settings
        // without reloading.
        CustomSolveStreetSizes configured = StreetOf(SeatOf(_config(), isOutOfPosition), street);
        return new SimResolverStreetSizes(
            SizeListText.FromField(configured.Bet),
            SizeListText.FromField(configured.Raise),
            // Donk only where it is legal — on the out-of-position
            // seat, OOP's band.
            SimResolverStreetSizes.CanDonk(isOutOfPosition, street)
                ? SizeListText.FromField(configured.Donk)
                : null,
            configured.AddAllIn);
    }

    /// <summary>The app's tree settings and rake layer, in
    /// the panel's model.</summary>
    public SimResolverAdvancedSettings Advanced
    {
        // A new model is built on each get, so holding the result does not track later edits to
        // the config.
        get
        {
            CustomSolveAdvancedSettings advanced = _config().Advanced;
            return new SimResolverAdvancedSettings(
                advanced.AllInThresholdPercent,
                advanced.AllInBelowPotMultiple,
                advanced.MinimumBetSize,
                advanced.MergeSizesPercent,
                advanced.FlopBetCap,
                advanced.TurnBetCap,
                advanced.RiverBetCap,
                advanced.IncludeRake,
                FlopSolveConfigMapper.MaxBetCap,
                advanced.RakePercent,
                advanced.RakeCapBb);
        }
    }

    /// <summary>Remember sizings and tree settings the panel persists —
    /// on a close or launch — writing each seat's editable sizes back to
    /// the app's Custom Solve settings, the same fields Settings shows.
    /// Donk is only rewritten where the panel carries one.
    /// </summary>
    public void Remember(SimResolverSizing sizing)
    {
        // The config is fetched once so that both seats and the tree settings are written into the
        // same instance before the single save.
        Config config = _config();
        // Each seat writes only the streets from StartStreet onward, one per list entry. Streets
        // before the start keep their stored sizes.
        Remember(config.OutOfPosition, sizing.OutOfPosition, sizing.StartStreet);
        Remember(config.InPosition, sizing.InPosition, sizing.StartStreet);
        SimResolverAdvancedSettings advanced = sizing.Advanced;
        CustomSolveAdvancedSettings kept = config.Advanced;
        // An unset all-in threshold or pot multiple falls back to the kept
        // value. When the rake comes from the sim, the stored rake is kept;
        // otherwise the panel's rake is written.
        CustomSolveAdvancedSettings? rake = sizing.IsRakeFromSim
            ? kept
            : null;
        // This builds a fresh object instead of editing the kept one, so any
        // CustomSolveAdvancedSettings member not assigned here takes its default rather than its
        // stored value. Only the two all-in fields and the rake fields can fall back to the kept
        // values.
        config.Advanced = new CustomSolveAdvancedSettings
        {
            AllInThresholdPercent = advanced.AllInThresholdPercent
                ?? kept.AllInThresholdPercent,
            AllInBelowPotMultiple = advanced.AllInBelowPotMultiple
                ?? kept.AllInBelowPotMultiple,
            MinimumBetSize = advanced.MinimumBetSize,
            MergeSizesPercent = advanced.MergeSizesPercent,
            FlopBetCap = advanced.FlopBetCap,
            TurnBetCap = advanced.TurnBetCap,
            RiverBetCap = advanced.RiverBetCap,
            IncludeRake = rake?.IncludeRake ?? advanced.IncludeRake,
            RakePercent = rake is null ? advanced.RakePercent : rake.RakePercent,
            RakeCapBb = rake is null ? advanced.RakeCapBb : rake.RakeCapBb,
        };
        SaveSettings();
    }

    // ---- Saved custom sizings ----------------------------
    // Custom Solve's own panel-owned list of named snapshots: an opening
    // size picks one sized to the board it deals, and one is removed or
    // adopted from Settings / the sim panel's chip menu.

    /// <summary>The saved sizings, in file order.</summary>
    public IReadOnlyList<SimResolverSavedSizing> SavedSizings
        => _config().SavedSizings.Select(ToSavedSizing).ToList();

    /// <summary>Save (or overwrite, matched case-insensitively by name) a
    /// sizing, in both directions through the shared fields.</summary>
    public void Save(SimResolverSavedSizing sizing)
    {
        var saved = new CustomSolveSavedSizing
        {
            Name = sizing.Name,
            OutOfPosition = ToSavedSeat(sizing.OutOfPosition, sizing.StartStreet),
            InPosition = ToSavedSeat(sizing.InPosition, sizing.StartStreet),
            Tree = new CustomSolveTreeSettings
            {
                AllInThresholdPercent = sizing.Tree.AllInThresholdPercent,
                AllInBelowPotMultiple = sizing.Tree.AllInBelowPotMultiple,
                MinimumBetSize = sizing.Tree.MinimumBetSize,
                MergeSizesPercent = sizing.Tree.MergeSizesPercent,
                FlopBetCap = sizing.Tree.FlopBetCap,
                TurnBetCap = sizing.Tree.TurnBetCap,
                RiverBetCap = sizing.Tree.RiverBetCap,
            },
        };
        var savedList = _config().SavedSizings;
        // An overwrite keeps the entry's place in the list and takes the new name's casing. A new
        // name is appended, so file order is the order of first save.
        int index = savedList.FindIndex(kept => IsNamed(kept, sizing.Name));
        if (index >= 0)
        {
            savedList[index] = saved;
        }
        else
        {
            savedList.Add(saved);
        }
        SaveSettings();
    }

    /// <summary>Remove a sizing by name (matched case-insensitively).</summary>
    public void Delete(string name)
    {
        // Every entry matching the name in any case is removed. If nothing matches, the list is
        // unchanged but the settings are still saved.
        _config().SavedSizings.RemoveAll(kept => IsNamed(kept, name));
        SaveSettings();
    }

    /// <summary>A name matches another's in any letter case.</summary>
    private static bool IsNamed(CustomSolveSavedSizing sizing, string name)
        => string.Equals(sizing.Name, name, StringComparison.OrdinalIgnoreCase);

    // ---- Saved solver profiles -----------------------------
    // The saved solver incentive profiles — same panel-owned, settings-backed
    // shape as the saved sizings above.

    /// <summary>The saved profiles, in file order.</summary>
    public IReadOnlyList<SolverProfile> SavedProfiles
        => _config().SavedProfiles
            .Select(saved => new SolverProfile(
                saved.Name,
                new SolverIncentives(saved.Fold, saved.Check, saved.Call, saved.BetRaise),
                saved.Description))
            .ToList();

    /// <summary>Save (or overwrite, matched case-insensitively by name) a
    /// profile into Settings.</summary>
    public void SaveProfile(SolverProfile profile)
    {
        var saved = new CustomSolveSavedProfile
        {
            Name = profile.Name,
            Description = profile.Description,
            Fold = profile.Incentives.Fold,
            Check = profile.Incentives.Check,
            Call = profile.Incentives.Call,
            BetRaise = profile.Incentives.BetRaise,
        };
        var savedList = _config().SavedProfiles;
        // Save and delete both match through SolverProfile.IsNamed, so a name found by one is
        // found by the other.
        int index = savedList.FindIndex(kept => SolverProfile.IsNamed(kept.Name, profile.Name));
        if (index >= 0)
        {
            savedList[index] = saved;
        }
        else
        {
            savedList.Add(saved);
        }
        SaveSettings();
    }

    /// <summary>Remove a profile by name (matched case-insensitively).</summary>
    public void DeleteProfile(string name)
    {
        _config().SavedProfiles.RemoveAll(kept => SolverProfile.IsNamed(kept.Name, name));
        SaveSettings();
    }

    /// <summary>A saved seat — its tree-bearing streets, down to the start
    /// street — as the settings shape.</summary>
    private static CustomSolveSavedSeatSizes ToSavedSeat(
        IReadOnlyList<SimResolverStreetSizes> streets, Street startStreet)
    {
        var seat = new CustomSolveSavedSeatSizes();
        for (int index = 0; index < streets.Count; index++)
        {
            SimResolverStreetSizes street = streets[index];
            var configured = new CustomSolveStreetSizes
            {
                Bet = SizeListText.ForField(street.Bet),
                Raise = SizeListText.ForField(street.Raise),
                Donk = street.Donk is null
                    ? string.Empty
                    : SizeListText.ForField(street.Donk),
                AddAllIn = street.AllIn,
            };
            // For example, with StartStreet Turn, entry 0 goes to Turn and entry 1 goes to River.
            // Any entries past River also fall to the default branch and overwrite River, so the
            // last one wins.
            switch (startStreet + index)
            {
                // For street keys, Flop and Turn map to their own fields and every other street
                // maps to River, the same rule StreetOf follows.
                case Street.Flop: seat.Flop = configured; break;
                case Street.Turn: seat.Turn = configured; break;
                default: seat.River = configured; break;
            }
        }
        return seat;
    }

    /// <summary>A saved settings sizing as the panel's model, its start
    /// street read off its own shape (flop, else turn, else river).</summary>
    private static SimResolverSavedSizing ToSavedSizing(CustomSolveSavedSizing saved)
    {
        // The start street is recovered only from the out-of-position seat's first non-null
        // street. The round trip through ToSavedSeat holds only while the streets before the start
        // are left null there.
        Street startStreet = saved.OutOfPosition.Flop is not null ? Street.Flop
            : saved.OutOfPosition.Turn is not null ? Street.Turn
            : Street.River;
        return new SimResolverSavedSizing(
            saved.Name,
            startStreet,
            FromSavedSeat(saved.OutOfPosition, isOutOfPosition: true, startStreet),
            FromSavedSeat(saved.InPosition, isOutOfPosition: false, startStreet),
            new SimResolverTreeSettings(
                saved.Tree.AllInThresholdPercent,
                saved.Tree.AllInBelowPotMultiple,
                saved.Tree.MinimumBetSize,
                saved.Tree.MergeSizesPercent,
                saved.Tree.FlopBetCap,
                saved.Tree.TurnBetCap,
                saved.Tree.RiverBetCap));
    }

    /// <summary>A saved seat — its tree-bearing streets, down to the start
    /// street — as the panel's model.</summary>
    private static IReadOnlyList<SimResolverStreetSizes> FromSavedSeat(
        CustomSolveSavedSeatSizes seat, bool isOutOfPosition, Street startStreet)
        => PostflopStreets
            .Where(street => street >= startStreet)
            .Select(street => (Street: street, Sizes: street switch
            {
                Street.Flop => seat.Flop,
                Street.Turn => seat.Turn,
                _ => seat.River,
            } ?? new CustomSolveStreetSizes()))
            .Select(street => new SimResolverStreetSizes(
                SizeListText.FromField(street.Sizes.Bet),
                SizeListText.FromField(street.Sizes.Raise),
                SimResolverStreetSizes.CanDonk(isOutOfPosition, street.Street)
                    ? SizeListText.FromField(street.Sizes.Donk)
                    : null,
                street.Sizes.AddAllIn))
            .ToList();

    /// <summary>Persist pending edits — only when backed by real settings.</summary>
    private void SaveSettings()
    {
        // In-memory stores never touch the saved settings file. Their edits exist only in the
        // captured Config.
        if (_isSaved)
        {
            UserConfig.SaveSettings(CancellationToken.None);
        }
    }

    /// <summary>Write a seat's editable sizes back into the config — the
    /// same stored text the shared fields round-trip. Bet/Raise are
    /// rewritten to their effective value; Donk is only written where the
    /// panel carries one.</summary>
    private static void Remember(
        CustomSolveSeatSizes seat, IReadOnlyList<SimResolverStreetSizes> streets, Street startStreet)
    {
        for (int index = 0; index < streets.Count; index++)
        {
            SimResolverStreetSizes street = streets[index];
            // Entry 0 is the start street and each later entry is the next street. This relies on
            // Flop, Turn and River being consecutive enum values, which the >= filters in Streets
            // and FromSavedSeat also assume.
            CustomSolveStreetSizes configured = StreetOf(seat, startStreet + index);
            configured.Bet = SizeListText.ForField(street.Bet);
            configured.Raise = SizeListText.ForField(street.Raise);
            configured.AddAllIn = street.AllIn;
            // A null Donk leaves the stored donk text untouched. Streets or seats where donking is
            // not allowed therefore keep whatever Settings holds.
            if (street.Donk is { } donk)
            {
                configured.Donk = SizeListText.ForField(donk);
            }
        }
    }

    /// <summary>The seat's section — out of position's, or in position's.</summary>
    private static CustomSolveSeatSizes SeatOf(Config config, bool isOutOfPosition)
        => isOutOfPosition ? config.OutOfPosition : config.InPosition;

    /// <summary>The street's sizings within a seat — the same street field
    /// either section carries.</summary>
    private static CustomSolveStreetSizes StreetOf(CustomSolveSeatSizes seat, Street street)
        => street switch
        {
            Street.Flop => seat.Flop,
            Street.Turn => seat.Turn,
            _ => seat.River,
        };
}
