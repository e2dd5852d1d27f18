/*
 * Code-behind for the onboarding questionnaire. It turns option clicks into selections on the view
 * model, and turns an Enter press anywhere in the window into the Continue command. While attached
 * to the visual tree it holds a dispatcher and a KeyDown subscription on the top-level window, and
 * it releases both on detach. It also follows DataContext changes so that the current view model
 * logs each newly presented question.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Ui.Infrastructure.Api;
using Belrirel.Ui.Presentation.Ui;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Onboarding;

public partial class OnboardingQuestionnaireView : UserControl
{
    private readonly ILogger<OnboardingQuestionnaireViewModel> _logger;
    /// <summary>
    /// Created on attach and disposed on detach; a null value marks the view as detached for the
    /// key handler.
    /// </summary>
    private AvaloniaDispatcher? _uiDispatcher;
    /// <summary>
    /// Kept so the PropertyChanged handler can be removed from the previous view model when the
    /// DataContext changes.
    /// </summary>
    private OnboardingQuestionnaireViewModel? _observedViewModel;

    public OnboardingQuestionnaireView()
    {
        _logger = BelrirelLogger.Create<OnboardingQuestionnaireViewModel>();
        InitializeComponent();
        DataContextChanged += OnDataContextChanged;
        AttachedToVisualTree += OnAttachedToVisualTree;
        DetachedFromVisualTree += OnDetachedFromVisualTree;
    }

    private void OnAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
    {
        _uiDispatcher = new AvaloniaDispatcher();
        var topLevel = TopLevel.GetTopLevel(this);
        if (topLevel is not null)
        {
            // Subscribed at window level, so Enter works whichever child control has focus.
            topLevel.KeyDown += OnTopLevelKeyDown;
        }
    }

    private void OnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
    {
        // e.Root is tried first, since after detaching, a lookup from this control may no longer
        // find the top level.
        var topLevel = e.Root as TopLevel ?? TopLevel.GetTopLevel(this);
        if (topLevel is not null)
        {
            topLevel.KeyDown -= OnTopLevelKeyDown;
        }

        _uiDispatcher?.Dispose();
        _uiDispatcher = null;
    }

    /// <summary>
    /// Unsubscribes before resubscribing, so switching view models never leaves two handlers
    /// attached; a DataContext of another type leaves nothing observed.
    /// </summary>
    private void OnDataContextChanged(object? sender, EventArgs e)
    {
        if (_observedViewModel is not null)
        {
            _observedViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        _observedViewModel = DataContext as OnboardingQuestionnaireViewModel;

        if (_observedViewModel is null)
        {
            return;
        }

        _observedViewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only question changes matter; each one asks the view model to log the presentation,
        // which it deduplicates by question order.
        if (e.PropertyName != nameof(OnboardingQuestionnaireViewModel.CurrentQuestion))
        {
            return;
        }

        var viewModel = sender as OnboardingQuestionnaireViewModel;
        viewModel?.LogPresentedQuestion();
    }

    /// <summary>
    /// Resolves the clicked option from the visual ancestry. Multi-select toggles synchronously,
    /// while single-select may also submit, so its task is started and not awaited.
    /// </summary>
    private void OnOptionClicked(object? sender, RoutedEventArgs e)
    {
        if (!TryGetOption(e.Source, out var option))
        {
            return;
        }

        if (DataContext is not OnboardingQuestionnaireViewModel viewModel)
        {
            return;
        }

        if (viewModel.IsMultiSelect)
        {
            viewModel.ToggleOrSelectWithAutoAdvance(option!);
            return;
        }

        // The async path catches and logs its own exceptions, so the discarded task does not carry
        // them.
        _ = viewModel.ToggleOrSelectWithAutoAdvanceAsync(option!);
    }

    private async void OnTopLevelKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter)
        {
            return;
        }

        // A handler still reached after detach finds no dispatcher, and the detached view no
        // longer continues.
        if (DataContext is not OnboardingQuestionnaireViewModel viewModel || _uiDispatcher is null)
        {
            return;
        }

        // The key, modifiers and question key are captured before dispatching, so the log reflects
        // the state when Enter was pressed.
        var key = e.Key;
        var modifiers = e.KeyModifiers;
        var questionKey = viewModel.CurrentQuestion?.QuestionKey;

        await _uiDispatcher.InvokeAsync(async () =>
        {
            if (!viewModel.CanContinue)
            {
                _logger.LogDebug(
                    "Onboarding continue hotkey was ignored while the questionnaire could not continue. Key={KeyName}; Modifiers={Modifiers}; QuestionKey={QuestionKey}.",
                    key,
                    modifiers,
                    questionKey);

                return;
            }

            _logger.LogDebug(
                "Onboarding continue hotkey fired. Key={KeyName}; Modifiers={Modifiers}; QuestionKey={QuestionKey}.",
                key,
                modifiers,
                questionKey);

            // Handled is set only when Continue actually runs; an ignored Enter is left unhandled.
            e.Handled = true;
            await viewModel.ContinueCommand.ExecuteAsync(null);
        });
    }

    /// <summary>
    /// Walks up the parents from the event source until a ContentControl whose DataContext is an
    /// option is found; returns false with a null option when the chain ends without one.
    /// </summary>
    private static bool TryGetOption(object? source, out QuestionnaireQuestionOption? option)
    {
        var current = source as Avalonia.Interactivity.Interactive;

        while (current is not null)
        {
            if (current is ContentControl contentControl &&
                contentControl.DataContext is QuestionnaireQuestionOption resolvedOption)
            {
                option = resolvedOption;
                return true;
            }

            current = current.Parent as Avalonia.Interactivity.Interactive;
        }

        option = null;
        return false;
    }
}
