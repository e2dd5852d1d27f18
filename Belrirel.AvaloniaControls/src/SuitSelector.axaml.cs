/*
 * Keeps a set of suit toggles for a card-selector control and reports the result to the host. Each
 * generated click command flips one flag on the shared State object. It then recomputes
 * combinations through SuitSelectorFilter.Filter and passes them to whatever command the host
 * bound to SuitsUpdatedCommand. State is created once per control and never replaced, so flags
 * build up across clicks instead of resetting.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.AvaloniaControls;

public partial class SuitSelector : UserControl
{
    /// <summary>
    /// A direct property lets a parent bind its own command here; the getter and setter lambdas go
    /// through the CLR property below.
    /// </summary>
    public static readonly DirectProperty<SuitSelector, ICommand> SuitsUpdatedCommandProperty =
        AvaloniaProperty.RegisterDirect<SuitSelector, ICommand>(
            nameof(SuitsUpdatedCommand), 
            o => o.SuitsUpdatedCommand,
            (o, v) => o.SuitsUpdatedCommand = v);

    public ICommand _suitsUpdatedCommand;
    
    public SuitSelectorState State { get; } = new ();
    
    public SuitSelector()
    {
        InitializeComponent();
    }
    
    public ICommand SuitsUpdatedCommand
    {
        get => _suitsUpdatedCommand;
        // SetAndRaise stores the value and raises a change notification only when the value
        // differs, which keeps bindings in sync.
        set => SetAndRaise(SuitsUpdatedCommandProperty, ref _suitsUpdatedCommand, value);
    }

    /// <summary>
    /// The toolkit generates a SuitedClubsClickedCommand property from this method for the view to
    /// bind; every handler below follows the same toggle-then-send pattern.
    /// </summary>
    [RelayCommand]
    private void SuitedClubsClicked()
    {
        State.HasSuitedClubs = !State.HasSuitedClubs;
        SendFilteredCombos();
    }
    
    [RelayCommand]
    private void SuitedHeartsClicked()
    {
        State.HasSuitedHearts = !State.HasSuitedHearts;
        SendFilteredCombos();
    }

    [RelayCommand]
    private void SuitedDiamondsClicked()
    {
        State.HasSuitedDiamonds = !State.HasSuitedDiamonds;
        SendFilteredCombos();
    }

    [RelayCommand]
    private void SuitedSpadesClicked()
    {
        State.HasSuitedSpades = !State.HasSuitedSpades;
        SendFilteredCombos();
    }
    
    [RelayCommand]
    private void TopCardSpadeClicked()
    {
        State.HasTopCardSpade = !State.HasTopCardSpade;
        SendFilteredCombos();
    }
    
    [RelayCommand]
    private void TopCardHeartClicked()
    {
        State.HasTopCardHeart = !State.HasTopCardHeart;
        SendFilteredCombos();
    }

    [RelayCommand]
    private void TopCardDiamondClicked()
    {
        State.HasTopCardDiamond = !State.HasTopCardDiamond;
        SendFilteredCombos();
    }

    [RelayCommand]
    private void TopCardClubClicked()
    {
        State.HasTopCardClub = !State.HasTopCardClub;
        SendFilteredCombos();
    }
    
    [RelayCommand]
    private void BottomCardSpadeClicked()
    {
        State.HasBottomCardSpade = !State.HasBottomCardSpade;
        SendFilteredCombos();
    }
    
    [RelayCommand]
    private void BottomCardHeartClicked()
    {
        State.HasBottomCardHeart = !State.HasBottomCardHeart;
        SendFilteredCombos();
    }

    [RelayCommand]
    private void BottomCardDiamondClicked()
    {
        State.HasBottomCardDiamond = !State.HasBottomCardDiamond;
        SendFilteredCombos();
    }

    [RelayCommand]
    private void BottomCardClubClicked()
    {
        State.HasBottomCardClub = !State.HasBottomCardClub;
        SendFilteredCombos();
    }

    private void SendFilteredCombos()
    {
        var combos = SuitSelectorFilter.Filter(State);
        
        // If nothing is bound, the filtered result is computed and then dropped; otherwise the
        // bound command receives it as its parameter.
        SuitsUpdatedCommand?.Execute(combos);
    }
}
