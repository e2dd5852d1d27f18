/*
 * Templated card that holds a saved drill's name, library, player count, last played date, hands
 * played and accuracy, along with play, load and delete commands and their parameters, for its
 * template to bind. Every value is an Avalonia styled property, so it can be bound and styled, and
 * each CLR property only forwards to GetValue and SetValue. The control has no logic of its own:
 * selection, expansion and delete-button visibility are flags that are set from outside.
 */
using Avalonia.Controls.Primitives;
using System.Windows.Input;

namespace Belrirel.AvaloniaControls;

public class SavedDrillCard : TemplatedControl
{
    /// <summary>
    /// Registered without a default value, so an unset DrillName reads null even though its type is
    /// a non-nullable string; LibraryName behaves the same way.
    /// </summary>
    public static readonly StyledProperty<string> DrillNameProperty =
        AvaloniaProperty.Register<SavedDrillCard, string>(nameof(DrillName));

    public static readonly StyledProperty<string> LibraryNameProperty =
        AvaloniaProperty.Register<SavedDrillCard, string>(nameof(LibraryName));

    /// <summary>
    /// An unset count reads 0, the default of int, and no bound is checked here, so any int that is
    /// set is stored as given; HandsPlayed works the same way.
    /// </summary>
    public static readonly StyledProperty<int> PlayerCountProperty =
        AvaloniaProperty.Register<SavedDrillCard, int>(nameof(PlayerCount));

    /// <summary>
    /// Nullable, so the card can hold no date; an unset value reads null.
    /// </summary>
    public static readonly StyledProperty<DateTime?> LastPlayedOnProperty =
        AvaloniaProperty.Register<SavedDrillCard, DateTime?>(nameof(LastPlayedOn));

    public static readonly StyledProperty<int> HandsPlayedProperty =
        AvaloniaProperty.Register<SavedDrillCard, int>(nameof(HandsPlayed));

    /// <summary>
    /// Stored exactly as it is set: nothing here clamps or rescales the value, so its scale is
    /// whatever the binding source supplies.
    /// </summary>
    public static readonly StyledProperty<double> AccuracyProperty =
        AvaloniaProperty.Register<SavedDrillCard, double>(nameof(Accuracy));

    public static readonly StyledProperty<bool> IsSelectedProperty =
        AvaloniaProperty.Register<SavedDrillCard, bool>(nameof(IsSelected));

    public static readonly StyledProperty<bool> ShowDeleteButtonProperty =
        AvaloniaProperty.Register<SavedDrillCard, bool>(nameof(ShowDeleteButton));

    /// <summary>
    /// Each command has a matching parameter property; an unset command or parameter reads null.
    /// </summary>
    public static readonly StyledProperty<ICommand> PlayCommandProperty =
        AvaloniaProperty.Register<SavedDrillCard, ICommand>(nameof(PlayCommand));

    public static readonly StyledProperty<object?> PlayCommandParameterProperty =
        AvaloniaProperty.Register<SavedDrillCard, object?>(nameof(PlayCommandParameter));

    public static readonly StyledProperty<ICommand> LoadCommandProperty =
        AvaloniaProperty.Register<SavedDrillCard, ICommand>(nameof(LoadCommand));

    public static readonly StyledProperty<object?> LoadCommandParameterProperty =
        AvaloniaProperty.Register<SavedDrillCard, object?>(nameof(LoadCommandParameter));

    public static readonly StyledProperty<ICommand> DeleteCommandProperty =
        AvaloniaProperty.Register<SavedDrillCard, ICommand>(nameof(DeleteCommand));

    public static readonly StyledProperty<object?> DeleteCommandParameterProperty =
        AvaloniaProperty.Register<SavedDrillCard, object?>(nameof(DeleteCommandParameter));

    /// <summary>
    /// Like IsSelected and ShowDeleteButton, this is registered without a default, so it starts
    /// false.
    /// </summary>
    public static readonly StyledProperty<bool> IsExpandedProperty =
        AvaloniaProperty.Register<SavedDrillCard, bool>(nameof(IsExpanded));

    /// <summary>
    /// Writing goes through SetValue, so a change raises Avalonia's property-change notification
    /// for bindings and styles, as it does for every property below.
    /// </summary>
    public string DrillName
    {
        get => GetValue(DrillNameProperty);
        set => SetValue(DrillNameProperty, value);
    }

    public string LibraryName
    {
        get => GetValue(LibraryNameProperty);
        set => SetValue(LibraryNameProperty, value);
    }

    public int PlayerCount
    {
        get => GetValue(PlayerCountProperty);
        set => SetValue(PlayerCountProperty, value);
    }

    public DateTime? LastPlayedOn
    {
        get => GetValue(LastPlayedOnProperty);
        set => SetValue(LastPlayedOnProperty, value);
    }

    /// <summary>
    /// Number of hands played for this drill
    /// </summary>
    public int HandsPlayed
    {
        get => GetValue(HandsPlayedProperty);
        set => SetValue(HandsPlayedProperty, value);
    }    
    
    /// <summary>
    /// Percentage of correct answers in current drill session
    /// </summary>
    public double Accuracy
    {
        get => GetValue(AccuracyProperty);
        set => SetValue(AccuracyProperty, value);
    }

    /// <summary>
    /// Indicates whether this card is currently selected
    /// </summary>
    public bool IsSelected
    {
        get => GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    /// <summary>
    /// Whether to show the delete button
    /// </summary>
    public bool ShowDeleteButton
    {
        get => GetValue(ShowDeleteButtonProperty);
        set => SetValue(ShowDeleteButtonProperty, value);
    }

    /// <summary>
    /// Command to execute when play button is clicked
    /// </summary>
    public ICommand PlayCommand
    {
        get => GetValue(PlayCommandProperty);
        set => SetValue(PlayCommandProperty, value);
    }

    /// <summary>
    /// Parameter for the play command
    /// </summary>
    public object? PlayCommandParameter
    {
        get => GetValue(PlayCommandParameterProperty);
        set => SetValue(PlayCommandParameterProperty, value);
    }

    /// <summary>
    /// Command to execute when load button is clicked
    /// </summary>
    public ICommand LoadCommand
    {
        get => GetValue(LoadCommandProperty);
        set => SetValue(LoadCommandProperty, value);
    }

    /// <summary>
    /// Parameter for the load command
    /// </summary>
    public object? LoadCommandParameter
    {
        get => GetValue(LoadCommandParameterProperty);
        set => SetValue(LoadCommandParameterProperty, value);
    }

    /// <summary>
    /// Command to execute when delete button is clicked
    /// </summary>
    public ICommand DeleteCommand
    {
        get => GetValue(DeleteCommandProperty);
        set => SetValue(DeleteCommandProperty, value);
    }

    /// <summary>
    /// Parameter for the delete command
    /// </summary>
    public object? DeleteCommandParameter
    {
        get => GetValue(DeleteCommandParameterProperty);
        set => SetValue(DeleteCommandParameterProperty, value);
    }

    public bool IsExpanded
    {
        get => GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }
}
