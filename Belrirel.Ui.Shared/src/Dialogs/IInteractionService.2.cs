/*
 * Shows alerts, prompts, mediated requests, notifications and view-model windows to the user. A
 * mediator made by CreateRequestMediator is handed to RequestAsync, whose task yields that
 * mediator's result type.
 */
using Avalonia.Controls;
using Belrirel.Api.Contracts.Notifications.Models;
using System.ComponentModel;

namespace Belrirel.Ui.Shared.Dialogs;

public interface IInteractionService
{
    Task AlertAsync(string title,
            string message,
            bool isError = false,
            RequestPriority priority = RequestPriority.Normal);

    /// <summary>
    /// Yields Accepted, Rejected or Canceled for the given choices.
    /// </summary>
    Task<PromptResult> PromptAsync(PromptChoice choices,
        string title,
        string? message = null,
        RequestPriority priority = RequestPriority.Normal);

    Task<TResult> RequestAsync<TResult>(IRequestMediator<TResult> mediator, bool fill = false);

    TMediator CreateRequestMediator<TMediator>()
        where TMediator : class, IRequestMediator, INotifyPropertyChanged;

    /// <summary>
    /// Returns a bool, and the target defaults to Local.
    /// </summary>
    bool PushNotification(Notification notification, NotificationTarget target = NotificationTarget.Local);

    /// <summary>
    /// Both window methods return a nullable view model and take an optional async configure
    /// callback.
    /// </summary>
    Task<TViewModel?> ShowWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null)
        where TViewModel : class, INotifyPropertyChanged;

    Task<TViewModel?> ShowRoutedWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null)
        where TViewModel : class, INotifyPropertyChanged;
}
