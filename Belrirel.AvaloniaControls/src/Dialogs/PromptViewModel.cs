using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.AvaloniaControls.Dialogs;

/// <summary>
/// A view-model for displaying a prompt window with custom action buttons for which to invoke
/// a callback along with a cancel button in the title bar.
/// </summary>
public partial class PromptViewModel : RequestViewModelBase<PromptResult>
{
    /// <summary>
    /// Contains the displayed message for the window.
    /// </summary>
    [ObservableProperty] private string _message;
    
    /// <summary>
    /// Contains the text to be displayed in the first button.
    /// </summary>
    [ObservableProperty] private string _primaryText;
    
    /// <summary>
    /// Contains the text to be displayed in the second button.
    /// </summary>
    [ObservableProperty] private string _secondaryText;
    
    /// <summary>
    /// Contains the text to be displayed in the title bar button.
    /// </summary>
    [ObservableProperty] private string _cancelText;

    /// <summary>
    /// Stays null until a button command runs, so a close by any other route reports Cancel.
    /// </summary>
    private PromptResult? _result;

    /// <summary>
    /// Constructs a new prompt view-model with custom text for the choices
    /// and explicit title and message.
    /// </summary>
    public PromptViewModel(PromptChoice choices, string title, string message)
    {
        PrimaryText = choices.Accept;
        SecondaryText = choices.Reject;
        CancelText = choices.Cancel;
        Title = title;
        Message = message;
    }

    /// <summary>
    /// Constructs a new prompt view-model with default settings.
    /// </summary>
    public PromptViewModel() : this(new PromptChoice("Yes", "No", "Cancel"), "Prompt Title", "This is a prompt message.") { }

    /// <summary>
    /// Called by the base TryClose, so closing without a button, such as through the inherited
    /// TryClose command, yields Canceled.
    /// </summary>
    public override PromptResult ProduceResult() => _result ?? PromptResult.Canceled;

    /// <summary>
    /// A dismissal without a button (the backdrop, Escape) answers Canceled; the base would leave
    /// the zero value, Accepted.
    /// </summary>
    public override Task<bool> TryCancel()
    {
        _result = PromptResult.Canceled;
        return TryClose();
    }

    [RelayCommand]
    private async Task Primary()
    {
        // Set before TryClose because TryClose reads it through ProduceResult. If a Closing
        // listener vetoes, the value is kept.
        _result = PromptResult.Accepted;
        await TryClose();
    }

    [RelayCommand]
    private async Task Secondary()
    {
        _result = PromptResult.Rejected;
        await TryClose();
    }

    [RelayCommand]
    private async Task Cancel()
    {
        // Goes through TryClose, not TryCancel, so RequestResult holds PromptResult.Canceled rather
        // than default.
        _result = PromptResult.Canceled;
        await TryClose();
    }
}
