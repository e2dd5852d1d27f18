/*
 * Holds the observable state of the sim browser page: resolve progress and rate limiting, the
 * active custom solve, the current node, the board, the street and the two players' positions.
 * Each field is marked with CommunityToolkit's ObservableProperty attribute, so the toolkit
 * generates a public property that raises PropertyChanged when its value changes.
 * NotifyPropertyChangedFor also raises change notices for the named dependent properties, so
 * bindings to values computed from these fields stay current. NotifyCanExecuteChangedFor makes the
 * named commands re-query whether they can run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Belrirel.Ui.Features.Routes.States;
using System.Collections.ObjectModel;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Utilities;
using Poker.Enums;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsResolveSolving))]
    private bool _isResolveComplete;

    /// <summary>
    /// Toggling the rate limit refreshes IsResolveSolving and CanRetryResolve and re-queries
    /// RetryResolveCommand, so the retry action follows the limit state.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsResolveSolving))]
    [NotifyPropertyChangedFor(nameof(CanRetryResolve))]
    [NotifyCanExecuteChangedFor(nameof(RetryResolveCommand))]
    private bool _isResolveRateLimited;

    /// <summary>
    /// Every change to the cooldown, such as a countdown tick, refreshes HasResolveCooldown and
    /// CanRetryResolve and re-queries the retry command.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasResolveCooldown))]
    [NotifyPropertyChangedFor(nameof(CanRetryResolve))]
    [NotifyCanExecuteChangedFor(nameof(RetryResolveCommand))]
    private int _resolveCooldownSeconds;

    [ObservableProperty] private float? _resolveExploitability;
    [ObservableProperty] private float _resolveProgressFraction;

    /// <summary>
    /// Setting or clearing the custom solve updates the picker title and subtitle, the custom-solve
    /// and staff flags, and whether the reset-line and stack-size commands can run.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsInCustomSolve))]
    [NotifyPropertyChangedFor(nameof(IsBrowsingFlopSolve))]
    [NotifyPropertyChangedFor(nameof(SimPickerTitle))]
    [NotifyPropertyChangedFor(nameof(SimPickerSubtitle))]
    [NotifyPropertyChangedFor(nameof(ShowStaffOptions))]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    [NotifyCanExecuteChangedFor(nameof(OpenStackSizeSelectorCommand))]
    private CustomSolve? _activeCustomSolve;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ResetLineCommand))]
    private string _currentNodeId;

    [ObservableProperty] private ObservableCollection<SimLibrary> _simLibraries;
    [ObservableProperty] private RangeDisplay? _rangeDisplay;
    [ObservableProperty] private PokerTableModel _pokerTableModel;

    /// <summary>
    /// BoardDeadCards and ResolveBoardPreview depend on this string, so both are re-announced
    /// whenever the board changes.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(BoardDeadCards))]
    [NotifyPropertyChangedFor(nameof(ResolveBoardPreview))]
    private string _boardCards;

    [ObservableProperty] private bool _isShowingBoardSelector;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SimPickerTitle))]
    private string _simFolderName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SimPickerSubtitle))]
    private string _simLibraryShortName;

    [ObservableProperty] private string _pokerSimName;
    [ObservableProperty] private bool _isShowingBetSizingWizard;
    [ObservableProperty] private bool _useOnDemandForNextCard;

    /// <summary>
    /// This nullable card feeds HasResolveCard and, together with the board, ResolveBoardPreview.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasResolveCard))]
    [NotifyPropertyChangedFor(nameof(ResolveBoardPreview))]
    private string? _resolveSelectedCard;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PlaySelectedBoardText))]
    [NotifyPropertyChangedFor(nameof(IsShowingTurnSizes))]
    [NotifyPropertyChangedFor(nameof(ResolveBoardMode))]
    private Street _currentStreet;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OopName))]
    private AbsolutePosition _oopPosition;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IpName))]
    private AbsolutePosition _ipPosition;

    /// <summary>
    /// The display positions are nullable and notify separately from the seat positions above.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IpDisplayName))]
    private AbsolutePosition? _ipDisplayPosition;

    [ObservableProperty] private float? _ipEv;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OopDisplayName))]
    private AbsolutePosition? _oopDisplayPosition;
}
