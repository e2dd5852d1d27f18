/*
 * A user control for choosing a poker sim from a set of sim libraries, or only a library when
 * LibraryOnlySelectionMode is on. Assigning SimLibraries fires a class handler that disposes the
 * previous SimPickerState and its subscription, builds a new state, loads the libraries into it,
 * and mirrors the state's selected library into SelectedSimLibrary. One bubbled Button click
 * handler turns confirm and library button clicks into calls on the PokerSimPicked or
 * LibraryPicked commands, and a cancel handler runs Cancelled. In design mode the constructor
 * assigns sample libraries so the preview goes through the same path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Styling;
using Belrirel.Core.Sims.Models;
using R3;

namespace Belrirel.AvaloniaControls;

public partial class SimPicker : UserControl
{
    /// <summary>
    /// Owns the current SimPickerState and its subscription, and is disposed on every SimLibraries
    /// change. A new collection is created only when the new value is non-null, so it stays null
    /// until the first non-null assignment.
    /// </summary>
    private CompositeDisposable _pickerDisposables;

    /// <summary>
    /// This is a styled property so the control's XAML can bind to the state object, but its CLR
    /// accessor is private, so outside code reaches it only through the property system.
    /// </summary>
    public static readonly StyledProperty<SimPickerState> PickerStateProperty =
        AvaloniaProperty.Register<SimPicker, SimPickerState>(nameof(PickerState), defaultBindingMode: BindingMode.TwoWay);

    private SimPickerState PickerState
    {
        get => GetValue(PickerStateProperty);
        set => SetValue(PickerStateProperty, value);
    }

    /// <summary>
    /// Changes to this property are handled by the class handler registered in the static
    /// constructor, which rebuilds PickerState.
    /// </summary>
    public static readonly StyledProperty<IEnumerable<SimLibrary>> SimLibrariesProperty =
        AvaloniaProperty.Register<SimPicker, IEnumerable<SimLibrary>>(nameof(SimLibraries), defaultBindingMode: BindingMode.TwoWay);

    public IEnumerable<SimLibrary> SimLibraries
    {
        get => GetValue(SimLibrariesProperty);
        set => SetValue(SimLibrariesProperty, value);
    }

    private PokerSim _selectedPokerSim;

    /// <summary>
    /// This is a direct property, so the value lives in _selectedPokerSim. SetAndRaise stores it
    /// and raises a change notification only when it differs from the stored value.
    /// </summary>
    public static readonly DirectProperty<SimPicker, PokerSim> SelectedPokerSimProperty = AvaloniaProperty
        .RegisterDirect<SimPicker, PokerSim>(
            nameof(SelectedPokerSim),
            o => o.SelectedPokerSim,
            (o, v) => o.SelectedPokerSim = v
        );

    public PokerSim SelectedPokerSim
    {
        get => _selectedPokerSim;
        set => SetAndRaise(SelectedPokerSimProperty, ref _selectedPokerSim, value);
    }


    /// <summary>
    /// Read when a new PickerState is built and on every click. It decides whether confirm clicks
    /// or library button clicks are acted on. The value is copied into PickerState only when that
    /// state is created, so a later change reaches the existing state only after SimLibraries is
    /// assigned again.
    /// </summary>
    public static readonly StyledProperty<bool> LibraryOnlySelectionModeProperty =
        AvaloniaProperty.Register<SimPicker, bool>(nameof(LibraryOnlySelectionMode), false);

    public bool LibraryOnlySelectionMode
    {
        get => GetValue(LibraryOnlySelectionModeProperty);
        set => SetValue(LibraryOnlySelectionModeProperty, value);
    }


    /// <summary>
    /// Written from two places: the PickerState subscription and library button clicks. Its two-way
    /// default lets both updates flow back to a bound source.
    /// </summary>
    public static readonly StyledProperty<SimLibrary> SelectedSimLibraryProperty =
        AvaloniaProperty.Register<SimPicker, SimLibrary>(nameof(SelectedSimLibrary), defaultBindingMode: BindingMode.TwoWay);

    public SimLibrary SelectedSimLibrary
    {
        get => GetValue(SelectedSimLibraryProperty);
        set => SetValue(SelectedSimLibraryProperty, value);
    }

    private ICommand _libraryPicked;

    /// <summary>
    /// The picked commands are supplied by the consumer. The click handler checks CanExecute before
    /// Execute, and when a command is null nothing runs.
    /// </summary>
    public static readonly DirectProperty<SimPicker, ICommand> LibraryPickedProperty = AvaloniaProperty.RegisterDirect<SimPicker, ICommand>(
        nameof(LibraryPicked), 
        o => o.LibraryPicked, 
        (o, v) => o.LibraryPicked = v);
    public ICommand LibraryPicked {
        get { return _libraryPicked; }
        set { SetAndRaise(LibraryPickedProperty, ref _libraryPicked, value); }
    }
    
    private ICommand _pokerSimPicked;

    public static readonly DirectProperty<SimPicker, ICommand> PokerSimPickedProperty = AvaloniaProperty.RegisterDirect<SimPicker, ICommand>(
        nameof(PokerSimPicked), 
        o => o.PokerSimPicked, 
        (o, v) => o.PokerSimPicked = v);
    
    public ICommand PokerSimPicked {
        get { return _pokerSimPicked; }
        set { SetAndRaise(PokerSimPickedProperty, ref _pokerSimPicked, value); }
    }
    
    private ICommand _cancelled;

    public static readonly DirectProperty<SimPicker, ICommand> CancelledProperty = AvaloniaProperty.RegisterDirect<SimPicker, ICommand>(
        nameof(Cancelled), 
        o => o.Cancelled,
        (o, v) => o.Cancelled = v);
    
    public ICommand Cancelled {
        get { return _cancelled; }
        set { SetAndRaise(CancelledProperty, ref _cancelled, value); }
    }
    
    /// <summary>
    /// A class handler is registered once for the type and applies to every SimPicker instance. It
    /// avoids subscribing per instance.
    /// </summary>
    static SimPicker()
    {
        SimLibrariesProperty.Changed.AddClassHandler<SimPicker>((picker, args) => picker.SimLibrariesChanged(args));
    }

    public SimPicker()
    {
        InitializeComponent();
        // Registered on the control itself, so clicks bubbling up from any Button inside it arrive
        // here. That is why PickerSelect_Click filters by button Name.
        AddHandler(Button.ClickEvent, PickerSelect_Click);
        
        // Outside the designer the constructor stops here, so MockData runs only in the previewer.
        if (!Design.IsDesignMode)
        {
            return;
        }
        
        MockData();
    }

    private void SimLibrariesChanged(AvaloniaPropertyChangedEventArgs e)
    {
        // The previous state goes first so its subscription can no longer write
        // SelectedSimLibrary. This also happens when the new value is null, which leaves the
        // control with no live subscription.
        _pickerDisposables?.Dispose();
        
        if (e.NewValue is null)
        {
            return;
        }
        
        _pickerDisposables = new CompositeDisposable();
        
        // The mode is copied before LoadSimLibraries runs. The state is added to the disposables
        // so the next change to SimLibraries disposes it.
        PickerState = new SimPickerState();
        PickerState.LibraryOnlySelectionMode = LibraryOnlySelectionMode;
        _pickerDisposables.Add(PickerState);
        
        PickerState.LoadSimLibraries(SimLibraries);
        
        // notifyOnInitialValue pushes the current selection immediately. WhereNotNull keeps a
        // cleared selection from overwriting SelectedSimLibrary with null. DistinctUntilChanged
        // drops repeats, so selecting library A twice writes it only once.
        PickerState.ObservePropertyChanged(pickerState => pickerState.SelectedSimLibrary, notifyOnInitialValue: true)
            .WhereNotNull()
            .DistinctUntilChanged()
            .Subscribe(x => SelectedSimLibrary = x)
            .DisposeWith(_pickerDisposables);
    }
    
    private void PickerSelect_Click(object? sender, RoutedEventArgs e)
    {
        // Every bubbled button click arrives here, including clicks made before PickerState
        // exists. It is created only when SimLibraries is set to a non-null value.
        if (PickerState is null)
        {
            return;
        }

        // The confirm button counts only in sim mode and the library button only in library mode.
        // Any other button, or the same button in the other mode, falls through without effect.
        if (e.Source is Button { Name: "confirmButton" } && !LibraryOnlySelectionMode)
        {
            // SelectedStack must report HasValue and carry a non-null Value, which is bound to
            // pokerSim. If PokerSimPicked is null, `?.` yields null and `is true` fails, so
            // Execute is skipped.
            if (PickerState.SelectedStack is { HasValue: true, Value: { } pokerSim } 
                && PokerSimPicked?.CanExecute(pokerSim) is true)
            {
                PokerSimPicked.Execute(pokerSim);
            }
        }
        else if (e.Source is Button { Name: "libraryButton", DataContext: SimLibrary library } && LibraryOnlySelectionMode)
        {
            // Here the clicked button's DataContext is the library to pick. SelectedSimLibrary is
            // set before the command check, so it updates even when LibraryPicked is null or
            // CanExecute returns false.
            SelectedSimLibrary = library;
            if (LibraryPicked?.CanExecute(SelectedSimLibrary) is true)
            {
                LibraryPicked.Execute(SelectedSimLibrary);
            }
        }
    }

    /// <summary>
    /// Assigning SimLibraries fires the class handler, so the designer preview builds a PickerState
    /// exactly as at runtime. There are six sample libraries covering 2, 3, 6 and 9 seats, with and
    /// without rake, antes and straddle. Each sim's StartingStacksInBb has one entry per seat of
    /// its TableSize.
    /// </summary>
    private void MockData()
    {
        SimLibraries =
        [
            new SimLibrary()
            {
                Id = Guid.NewGuid(),
                StorageLocation = Belrirel.Core.Shared.StorageLocation.UserCreated,
                Name = "6max high rake", 
                TableSize = 6, 
                Rake = 5, 
                RakeCap = 3, 
                RakeName = "NL500",
                AntePercent = 0, 
                StraddleType = Poker.Enums.StraddleType.Off, 
                PostflopSizeConfigName = "Simple",
                PokerSims = 
                [
                    new PokerSim()
                    {
                        TableSize = 6, 
                        StartingStacksInBb = [100, 100, 100, 100, 100, 100]
                    },
                    new PokerSim()
                    {
                        TableSize = 6, 
                        StartingStacksInBb = [50, 50, 50, 50, 50, 50]
                    }
                ]
            },
            new SimLibrary()
            {
                Id = Guid.NewGuid(),
                StorageLocation = Belrirel.Core.Shared.StorageLocation.UserCreated,
                Name = "9max low rake",
                TableSize = 9, 
                Rake = 3.5f, 
                RakeCap = 2, 
                RakeName = "NL1000",
                AntePercent = 0.08f, 
                StraddleType = Poker.Enums.StraddleType.Regular, 
                PostflopSizeConfigName = "Multi-size",
                PokerSims = 
                [
                    new PokerSim()
                    {
                        TableSize = 9, 
                        StartingStacksInBb = [100, 100, 100, 100, 100, 100, 100, 100, 100]
                    },
                    new PokerSim()
                    {
                        TableSize = 9, 
                        StartingStacksInBb = [50, 50, 50, 50, 50, 50, 50, 50, 50]
                    }
                ]
            },
            new SimLibrary()
            {
                Id = Guid.NewGuid(),
                StorageLocation = Belrirel.Core.Shared.StorageLocation.UserCreated,
                Name = "9max antes",
                TableSize = 9, 
                Rake = 0f, 
                RakeCap = 0, 
                RakeName = "NL50",
                AntePercent = 0.125f, 
                StraddleType = Poker.Enums.StraddleType.Off, 
                PostflopSizeConfigName = "Research",
                PokerSims = 
                [
                    new PokerSim()
                    {
                        TableSize = 9, 
                        StartingStacksInBb = [20, 20, 20, 20, 20, 20, 20, 20, 20]
                    },
                    new PokerSim()
                    {
                        TableSize = 9, 
                        StartingStacksInBb = [50, 50, 50, 50, 50, 50, 50, 50, 50]
                    }
                ]
            },
            new SimLibrary()
            {
                Id = Guid.NewGuid(),
                StorageLocation = Belrirel.Core.Shared.StorageLocation.UserCreated,
                Name = "3max", 
                TableSize = 3, 
                Rake = 7, 
                RakeCap = 0, 
                RakeName = "NL50",
                AntePercent = 0, 
                StraddleType = Poker.Enums.StraddleType.Off, 
                PostflopSizeConfigName = "Simple",
                PokerSims = 
                [
                    new PokerSim()
                    {
                        // The third sim in this library has uneven stacks (10, 5, 10), unlike the
                        // other samples.
                        TableSize = 3, 
                        StartingStacksInBb = [20, 20, 20]
                    },
                    new PokerSim()
                    {
                        TableSize = 3, 
                        StartingStacksInBb = [10, 10, 10]
                    },
                    new PokerSim()
                    {
                        TableSize = 3, 
                        StartingStacksInBb = [10, 5, 10]
                    }
                ]
            },
            new SimLibrary()
            {
                Id = Guid.NewGuid(),
                StorageLocation = Belrirel.Core.Shared.StorageLocation.UserCreated,
                Name = "HU SNG", 
                TableSize = 2, 
                Rake = 5, 
                RakeCap = 0, 
                RakeName = "NL500",
                AntePercent = 0, 
                StraddleType = Poker.Enums.StraddleType.Off, 
                PostflopSizeConfigName = "Multi-size",
                PokerSims = 
                [
                    new PokerSim()
                    {
                        TableSize = 2, 
                        StartingStacksInBb = [30, 30]
                    },
                    new PokerSim()
                    {
                        TableSize = 2, 
                        StartingStacksInBb = [70, 70]
                    }
                ]
            },
            new SimLibrary()
            {
                Id = Guid.NewGuid(),
                StorageLocation = Belrirel.Core.Shared.StorageLocation.UserCreated,
                Name = "HU SNG straddle", 
                TableSize = 2, 
                Rake = 5, 
                RakeCap = 0, 
                RakeName = "NL500",
                AntePercent = 0, 
                StraddleType = Poker.Enums.StraddleType.Regular, 
                PostflopSizeConfigName = "Multi-size",
                PokerSims = 
                [
                    new PokerSim()
                    {
                        TableSize = 2, 
                        StartingStacksInBb = [30, 30]
                    },
                    new PokerSim()
                    {
                        TableSize = 2, 
                        StartingStacksInBb = [70, 70]
                    }
                ]
            }
        ];
    }

    /// <summary>
    /// Cancelled is executed with a null parameter and without a CanExecute check. If no command is
    /// bound, `?.` skips the call.
    /// </summary>
    private void CancelButton_OnClick(object? sender, RoutedEventArgs e)
    {
        Cancelled?.Execute(null);
    }
}
