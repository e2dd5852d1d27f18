using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

/// <summary>
///     Represents a rank option in the rank selector.
/// </summary>
public partial class RankItem : ObservableObject
{
    /// <summary>
    /// The toolkit generates a public IsEnabled property that raises PropertyChanged; every rank
    /// starts enabled.
    /// </summary>
    [ObservableProperty]
    private bool _isEnabled = true;

    /// <summary>
    ///     Initializes a new instance of the <see cref="RankItem" /> class.
    /// </summary>
    /// <param name="rank">The rank character (A, K, Q, J, T, 9, ... 2).</param>
    public RankItem(string rank)
    {
        // Rank is stored unchecked and cannot change afterwards.
        Rank = rank;
    }

    /// <summary>
    ///     Gets the rank character.
    /// </summary>
    public string Rank { get; }
}
