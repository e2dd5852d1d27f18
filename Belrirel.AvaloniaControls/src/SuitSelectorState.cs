/*
 * Holds twelve boolean flags, one per suit in each of three groups: suited, top card and bottom
 * card. The toolkit generates a public property for each field, which raises change notifications
 * for bound views.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

public partial class SuitSelectorState : ObservableObject {
    /// <summary>
    /// The generated property is HasSuitedSpades, and every flag starts false.
    /// </summary>
    [ObservableProperty] private bool _hasSuitedSpades = false;

    [ObservableProperty] private bool _hasSuitedHearts = false;

    [ObservableProperty] private bool _hasSuitedDiamonds = false;

    [ObservableProperty] private bool _hasSuitedClubs  = false;

    [ObservableProperty] private bool _hasTopCardSpade = false;

    [ObservableProperty] private bool _hasTopCardHeart = false;

    [ObservableProperty] private bool _hasTopCardDiamond = false;

    [ObservableProperty] private bool _hasTopCardClub = false;

    [ObservableProperty] private bool _hasBottomCardSpade = false;

    [ObservableProperty] private bool _hasBottomCardHeart = false;

    [ObservableProperty] private bool _hasBottomCardDiamond = false;

    [ObservableProperty] private bool _hasBottomCardClub = false;
}
