using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belrirel.Ui.Features.SimPicker;

/// <summary>Rewrites an <see cref="ObservableCollection{T}"/> so it ends up exactly equal to a desired
/// sequence, copying only the difference: the changed positions and the tail. An unchanged list produces
/// no change notifications at all.</summary>
internal static class ObservableCollectionSync
{
    /// <summary>
    /// Trimming from the end first means each removal raises one notification for the last slot and
    /// leaves the earlier indexes unchanged for the loop below.
    /// </summary>
    public static void Apply<T>(ObservableCollection<T> target, IReadOnlyList<T> desired)
    {
        while (target.Count > desired.Count)
            target.RemoveAt(target.Count - 1);

        for (int i = 0; i < desired.Count; i++)
        {
            if (i >= target.Count)
                target.Add(desired[i]);
            else if (!ReferenceEquals(target[i], desired[i]))
                target[i] = desired[i];
        }
    }
}
