/*
 * Holds the state of a card-picking dialog and returns the latest pick as its string result. The
 * pick command stores each choice and closes the dialog once played plus picked cards fill the
 * board length.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;

namespace Belrirel.Ui.Features.SimResolver;

public sealed partial class BoardCardsDialogViewModel : RequestViewModelBase<string>
{
    private string _pickedCards;
    private readonly int _boardLength;

    public BoardCardsDialogViewModel(string title, string playedBoard, string pickedCards, int boardLength)
    {
        Title = title;
        PlayedBoard = playedBoard;
        InitialPickedCards = pickedCards;
        _pickedCards = pickedCards;
        _boardLength = boardLength;
    }

    public string PlayedBoard { get; }

    public string InitialPickedCards { get; }

    [RelayCommand]
    private async Task PickCards(string cards)
    {
        _pickedCards = cards;
        // Compares string lengths: played length 6 plus picked length 4 against a board length of
        // 10 closes; any other total keeps it open.
        if (PlayedBoard.Length + cards.Length == _boardLength)
        {
            await TryClose();
        }
    }

    public override string ProduceResult()
    {
        return _pickedCards;
    }
}
