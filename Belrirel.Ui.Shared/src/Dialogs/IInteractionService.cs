using Belrirel.Api.Contracts.Notifications.Models;
using System.ComponentModel;

namespace Belrirel.Ui.Shared.Dialogs;

/// <summary>
/// Entry point for dialogs, prompts, notifications and windows. Defaults: alerts are not errors and
/// use RequestPriority.Normal, and RequestAsync without placements does not fill. PushNotification
/// targets NotificationTarget.Local, the zero value, and returns a bool the caller can check.
/// Mediators and windowed view models must implement INotifyPropertyChanged.
/// </summary>
public interface IInteractionService
{
    /// <summary>
    /// Shows the user an alert.
    /// </summary>
    Task AlertAsync(string title, string message, bool isError = default, RequestPriority priority = default);

    /// <summary>
    /// Ask the user a yes/no question.
    /// </summary>
    Task<PromptResult> PromptAsync(PromptChoice choices, string title, string? message = default, RequestPriority priority = default);

    /// <summary>
    /// Displays a window (dialog) for the Request specified and attempts
    /// to retrieve a result.
    /// </summary>
    Task<TResult> RequestAsync<TResult>(IRequestMediator<TResult> mediator, bool fill = false);

    /// <summary>
    /// Displays a window (dialog) for the Request specified and attempts
    /// to retrieve a result.
    /// </summary>
    Task<TResult> RequestAsync<TResult>(IRequestMediator<TResult> mediator, DialogPlacements placements);

    /// <summary>
    /// Creates a request mediator of the type specified.
    /// </summary>
    TMediator CreateRequestMediator<TMediator>() where TMediator : class, IRequestMediator, INotifyPropertyChanged;

    /// <summary>
    /// Pushes a user message, such as a notification or error report.
    /// </summary>
    bool PushNotification(Notification notification, NotificationTarget target = default);

    /// <summary>
    /// Creates and displays a window for the view model specified.
    /// </summary>
    Task<TViewModel> ShowWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null)
        where TViewModel : class, INotifyPropertyChanged;

    /// <summary>
    /// Creates and displays a window registered for the view model specified.
    /// </summary>
    Task<TViewModel> ShowRoutedWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null)
        where TViewModel : class, INotifyPropertyChanged;
}
