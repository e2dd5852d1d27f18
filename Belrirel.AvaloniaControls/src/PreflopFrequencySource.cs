namespace Belrirel.AvaloniaControls;

/// <summary>Loads how often each child of a preflop node is taken, keyed by child node id.</summary>
public delegate Task<IReadOnlyDictionary<string, float>> PreflopFrequencySource(string parentNodeId);
