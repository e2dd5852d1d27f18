using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Belrirel.Ui.Shared.Utilities;

/// <summary>
/// Deals items in random order, each exactly once per pass through the bag.
/// </summary>
public sealed class ShuffleBag<T>
{
    private readonly List<T> _items;
    private readonly Random _random;
    private int _nextIndex;
    /// <summary>
    /// Tracks whether _lastDealt is real, since default(T) may equal an item in the bag.
    /// </summary>
    private bool _hasDealt;
    private T? _lastDealt;

    public ShuffleBag(IEnumerable<T> items, Random? random = null)
    {
        // Copied so the caller's collection can change without affecting the bag.
        _items = items.ToList();
        if (_items.Count == 0)
        {
            throw new ArgumentException("A shuffle bag needs at least one item.", nameof(items));
        }

        _random = random ?? Random.Shared;
        _nextIndex = _items.Count; // forces a shuffle on first Next()
    }

    /// <summary>Number of items in the bag.</summary>
    public int Count => _items.Count;

    public T Next()
    {
        if (_nextIndex == _items.Count) Reshuffle();
        _lastDealt = _items[_nextIndex++];
        _hasDealt = true;
        return _lastDealt!;
    }

    private void Reshuffle()
    {
        _random.Shuffle(CollectionsMarshal.AsSpan(_items));
        _nextIndex = 0;

        // Avoid dealing the same item twice in a row across a reshuffle.
        if (_hasDealt && _items.Count > 1 && EqualityComparer<T>.Default.Equals(_items[0], _lastDealt))
        {
            // Index 1 or above moves the repeat off the front without swapping it with itself; a
            // one-item bag repeats by necessity.
            var swapWith = _random.Next(1, _items.Count);
            (_items[0], _items[swapWith]) = (_items[swapWith], _items[0]);
        }
    }
}
