/*
 * Holds the state of one hand being authored. The sim identity, stakes, name, hero seat, hand and
 * start node are fixed at construction, and the decision list is the only part that changes.
 * Callers edit that list through AddDecision, RemoveDecision and PruneDecisions, and observe it
 * through the read-only Decisions view.
 */
using System;
using System.Collections.ObjectModel;
using Poker.Enums;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public class TeltetecHandBuildSession
{
    /// <summary>
    /// Backing list for Decisions, so every edit made here is raised as a change notification
    /// through the wrapper.
    /// </summary>
    private readonly ObservableCollection<TeltetecDecision> _decisions;

    public TeltetecSimIdentity Identity { get; } // The registry identity of the sim this spot is authored against

    public TeltetecStakes Stakes { get; } // The live sim's stakes, needed to serialize NodeIds into Bbs when exporting

    public string Name { get; }

    public AbsolutePosition HeroPosition { get; }

    public string HeroHand { get; }

    public string StartNodeId { get; }

    public ReadOnlyObservableCollection<TeltetecDecision> Decisions { get; }

    public TeltetecHandBuildSession(
        TeltetecSimIdentity identity,
        TeltetecStakes stakes,
        string name,
        AbsolutePosition heroPosition,
        string heroHand,
        string startNodeId
    )
    {
        Identity = identity;
        Stakes = stakes;
        Name = name;
        HeroPosition = heroPosition;
        HeroHand = heroHand;
        StartNodeId = startNodeId;

        _decisions = [];
        Decisions = new ReadOnlyObservableCollection<TeltetecDecision>(_decisions);
    }

    public void AddDecision(TeltetecDecision decision)
    {
        // Nothing here stops two decisions from sharing a NodeId.
        _decisions.Add(decision);
    }

    public void RemoveDecision(TeltetecDecision decision)
    {
        // Removes only the first occurrence, by the record's equality.
        _decisions.Remove(decision);
    }

    /// <summary>
    /// Keeps the decisions at nodeId or at any node on the path leading to it, drops the rest, and
    /// returns true if anything was removed.
    /// </summary>
    public bool PruneDecisions(string nodeId)
    {
        var removed = false;
        // Walking backwards lets RemoveAt drop an item without shifting the indices still to be
        // visited.
        for (int i = _decisions.Count - 1; i >= 0; i--)
        {
            var dPath = _decisions[i].NodeId;
            // With nodeId "r:0:x", a decision at "r:0" passes the prefix test and is kept, while
            // one at "r:0:y" or "r:0:x:z" is removed. The ':' suffix keeps "r:1" from matching
            // "r:10".
            if (nodeId != dPath && !nodeId.StartsWith(dPath + ":", StringComparison.Ordinal))
            {
                _decisions.RemoveAt(i);
                removed = true;
            }
        }

        return removed;
    }
}
