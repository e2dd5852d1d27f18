/*
 * Filter functions narrow a sequence of SimLibrary items by the picks held in a shared
 * SimPickerState. Each lambda reads the state when it is invoked, not when it is obtained, so the
 * same function follows later selection changes. Each filter hands its selection and predicate to
 * WhereIfNotNullOrAny or WhereIfNotNull.
 */
using System;
using System.Collections.Generic;
using Belrirel.Core.Sims.Models;

namespace Belrirel.AvaloniaControls;

class SimFilters(SimPickerState state)
{
    public Func<IEnumerable<SimLibrary>, IEnumerable<SimLibrary>> TableSize
        => x => x.WhereIfNotNullOrAny(state.SelectedTableSize, l => l.TableSize == state.SelectedTableSize.Value);

    public Func<IEnumerable<SimLibrary>, IEnumerable<SimLibrary>> Ante
        => x => x.WhereIfNotNullOrAny(state.SelectedAnteType, l => l.AntePercent == state.SelectedAnteType.Value);

    public Func<IEnumerable<SimLibrary>, IEnumerable<SimLibrary>> Straddle
        => x => x.WhereIfNotNullOrAny(state.SelectedStraddleType, l => l.StraddleType == state.SelectedStraddleType.Value);

    public Func<IEnumerable<SimLibrary>, IEnumerable<SimLibrary>> Rake
        => x => x.WhereIfNotNullOrAny(state.SelectedRakeType, l => string.IsNullOrWhiteSpace(state.SelectedRakeType.Value) || l.RakeName == state.SelectedRakeType.Value);

    public Func<IEnumerable<SimLibrary>, IEnumerable<SimLibrary>> BetSize
        => x => x.WhereIfNotNullOrAny(state.SelectedBetSizeConfigType, l => l.PostflopSizeConfigName == state.SelectedBetSizeConfigType.Value);

    /// <summary>
    /// The selected library is matched by Id alone.
    /// </summary>
    public Func<IEnumerable<SimLibrary>, IEnumerable<SimLibrary>> SimLibrary
        => x => x.WhereIfNotNull(state.SelectedSimLibrary, l => l.Id == state.SelectedSimLibrary.Id);
}
