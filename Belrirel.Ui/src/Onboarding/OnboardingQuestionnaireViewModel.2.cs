/*
 * Runs the server-driven onboarding questionnaire. ApplyQuestion shows a question taken from a
 * start or resume response; the user answers through selections or typed values; ContinueAsync
 * submits the answer and applies the next question from the server's evaluation. Answer type
 * strings decide which input is shown and what CanContinue requires, and every answer property
 * re-raises CanContinue and the Continue command's executability. Each submission cancels the
 * previous in-flight one through a shared token source, so only the newest response is applied.
 * Chip questions with exactly one option are answered and submitted automatically, and a completed
 * state hands control to the next setup step.
 */
using System.Collections.ObjectModel;
using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Ui.Infrastructure.Api;
using Belrirel.Ui.Infrastructure.Api.Onboarding.Services;
using Belrirel.Ui.Infrastructure.Api.Operations;
using Belrirel.Ui.Infrastructure.Api.Operations.Onboarding;
using Belrirel.Ui.Infrastructure.OpenTelemetry;
using Belrirel.Ui.Presentation.Ui;
using Belrirel.Results;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Onboarding;

public sealed partial class OnboardingQuestionnaireViewModel : ObservableObject, ISetupStepViewModel
{
    /// <summary>
    /// AsyncLocal, so a value set in Back or ContinueAsync flows into code awaited from that call
    /// and is not seen by unrelated async flows.
    /// </summary>
    private static readonly AsyncLocal<bool> SuppressAutoAdvanceOverride = new();

    private readonly Action? _goToNextStep;
    private readonly Action<bool>? _setAutoAdvanceEnabled;
    private readonly Func<Task>? _refreshCurrentProfileAndGoBackAsync;
    private readonly Func<Task<bool>> _exitAsync;
    private readonly ILogger<OnboardingQuestionnaireViewModel> _logger;
    private readonly IBelrirelApiClientFacade? _belrirelApiClientFacade;

    /// <summary>
    /// Owned by BeginAnswerEvaluation; replaced on every submission and cancelled once superseded.
    /// </summary>
    private CancellationTokenSource? _answerEvaluationCancellation;
    /// <summary>
    /// Order of the last logged question; it starts at 0, so a first question whose order is 0
    /// counts as already logged.
    /// </summary>
    private int _lastPresentedQuestionOrder;

    /// <summary>
    /// Design-time constructor with no-op callbacks and no API facade, so a submission throws
    /// InvalidOperationException and surfaces as an error notification.
    /// </summary>
    private OnboardingQuestionnaireViewModel()
        : this(
            () => { },
            _ => { },
            () => Task.CompletedTask,
            () => Task.FromResult(true))
    {
    }

    internal OnboardingQuestionnaireViewModel(
        Action goToNextStep,
        Action<bool> setAutoAdvanceEnabled,
        Func<Task> refreshCurrentProfileAndGoBackAsync,
        Func<Task<bool>> exitAsync,
        ILogger<OnboardingQuestionnaireViewModel>? logger = null,
        IBelrirelApiClientFacade? belrirelApiClientFacade = null)
    {
        _goToNextStep = goToNextStep;
        _setAutoAdvanceEnabled = setAutoAdvanceEnabled;
        _refreshCurrentProfileAndGoBackAsync = refreshCurrentProfileAndGoBackAsync;
        _exitAsync = exitAsync;
        _logger = logger ?? BelrirelLogger.Create<OnboardingQuestionnaireViewModel>();
        _belrirelApiClientFacade = belrirelApiClientFacade;
    }

    // Cancels any in-flight answer evaluation and installs a fresh token for the
    // requested event, so a newer event always invalidates an older one before its response can land.
    private CancellationToken BeginAnswerEvaluation()
    {
        var previous = _answerEvaluationCancellation;
        _answerEvaluationCancellation = new CancellationTokenSource();

        // The old source is cancelled only after the new one is installed, so a superseded call
        // sees its own token cancelled while the current call holds a live token.
        if (previous is not null && !previous.IsCancellationRequested)
        {
            previous.Cancel();
        }

        return _answerEvaluationCancellation.Token;
    }

    /// <summary>
    /// Exposes the live cancellation source to other code in the assembly.
    /// </summary>
    internal CancellationTokenSource? CurrentAnswerEvaluation => _answerEvaluationCancellation;

    /// <summary>
    /// The changed hook for this property re-raises every answer-type flag and CanContinue.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private QuestionnaireQuestion? _currentQuestion;

    [ObservableProperty]
    private string? _inlineValidationMessage;

    [ObservableProperty]
    private bool _hasInlineValidationMessage;

    [ObservableProperty]
    private float _progressRatio;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private QuestionnaireQuestionOption? _selectedOption;

    /// <summary>
    /// Replacing the collection moves the CollectionChanged subscription in
    /// OnSelectedOptionsChanged; adds and removes made in place are caught by that handler instead.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private ObservableCollection<QuestionnaireQuestionOption> _selectedOptions = [];

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private bool _isBusy;

    [ObservableProperty]
    private bool _canGoBack;

    [ObservableProperty]
    private bool _autoAdvanceEnabled;

    [ObservableProperty]
    private bool _shouldFocusFreeTextAnswer;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private string? _freeTextAnswer;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private int? _numericAnswer;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private bool? _booleanAnswer;

    public event Action<string>? ErrorPresented;

    public bool AllowsBackNavigation => CanGoBack;

    /// <summary>
    /// Answer type values are compared exactly and case-sensitively, unlike the case-insensitive
    /// presentation hint check for scales.
    /// </summary>
    public bool IsMultiSelect => CurrentQuestion?.AnswerType == "multi_select_chip";

    /// <summary>
    /// True for the rating-scale presentation hint. Kept distinct from
    /// <see cref="IsSingleSelect"/> so bindings can branch between the slider template and
    /// the list template.
    /// </summary>
    public bool IsScaleSelect =>
        CurrentQuestion is not null &&
        string.Equals(CurrentQuestion.PresentationHint, "scale", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A single-select question with the scale hint counts only as scale, so this is false and
    /// picking an option does not submit automatically.
    /// </summary>
    public bool IsSingleSelect =>
        CurrentQuestion?.AnswerType == "single_select_chip" &&
        !IsScaleSelect;

    public bool IsFreeText => CurrentQuestion?.AnswerType == "free_text";

    public bool IsNumeric => CurrentQuestion?.AnswerType == "numeric";

    public bool IsBoolean => CurrentQuestion?.AnswerType == "boolean";

    public bool IsFallbackFreeText => CurrentQuestion?.AnswerType == "free_text_fallback";

    /// <summary>
    /// Requirement by type: both free-text kinds need non-whitespace text, numeric and boolean need
    /// a value, multi-select needs at least one option, and every other type needs SelectedOption;
    /// being busy or having no question always blocks.
    /// </summary>
    public bool CanContinue =>
        !IsBusy &&
        CurrentQuestion is not null &&
        (IsFreeText || IsFallbackFreeText
            ? !string.IsNullOrWhiteSpace(FreeTextAnswer)
            : IsNumeric
                ? NumericAnswer.HasValue
                : IsBoolean
                    ? BooleanAnswer.HasValue
                    : IsMultiSelect
                        ? SelectedOptions.Count > 0
                        : SelectedOption is not null);

    /// <summary>
    /// The derived flags have no backing fields, so each is announced by hand when the question
    /// changes; focus is requested for both free-text kinds.
    /// </summary>
    partial void OnCurrentQuestionChanged(QuestionnaireQuestion? value)
    {
        OnPropertyChanged(nameof(IsMultiSelect));
        OnPropertyChanged(nameof(IsSingleSelect));
        OnPropertyChanged(nameof(IsScaleSelect));
        OnPropertyChanged(nameof(IsFreeText));
        OnPropertyChanged(nameof(IsNumeric));
        OnPropertyChanged(nameof(IsBoolean));
        OnPropertyChanged(nameof(IsFallbackFreeText));
        OnPropertyChanged(nameof(AllowsBackNavigation));
        OnPropertyChanged(nameof(CanContinue));
        ShouldFocusFreeTextAnswer = IsFreeText || IsFallbackFreeText;
    }

    partial void OnCanGoBackChanged(bool value) => OnPropertyChanged(nameof(AllowsBackNavigation));

    partial void OnInlineValidationMessageChanged(string? value) =>
        HasInlineValidationMessage = !string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// Rethrows after logging, so the failure still reaches the caller of the property setter.
    /// </summary>
    partial void OnSelectedOptionChanged(QuestionnaireQuestionOption? value)
    {
        try
        {
            OnPropertyChanged(nameof(CanContinue));
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "SelectedOptionChanged changed-handler failed. FailureCategory={FailureCategory}",
                BelrirelTelemetry.UnexpectedException);
            throw;
        }
    }

    /// <summary>
    /// Moves the CollectionChanged subscription from the old collection to the new one before
    /// re-raising CanContinue.
    /// </summary>
    partial void OnSelectedOptionsChanged(ObservableCollection<QuestionnaireQuestionOption>? oldValue, ObservableCollection<QuestionnaireQuestionOption> value)
    {
        WireSelectedOptionsCollection(oldValue, value ?? []);
        OnPropertyChanged(nameof(CanContinue));
    }

    partial void OnIsBusyChanged(bool value) => OnPropertyChanged(nameof(CanContinue));

    partial void OnFreeTextAnswerChanged(string? value) => OnPropertyChanged(nameof(CanContinue));

    partial void OnNumericAnswerChanged(int? value) => OnPropertyChanged(nameof(CanContinue));

    partial void OnBooleanAnswerChanged(bool? value) => OnPropertyChanged(nameof(CanContinue));

    partial void OnShouldFocusFreeTextAnswerChanged(bool value)
    {
        if (value)
        {
            _logger.LogDebug(
                "Onboarding free-text focus was requested. QuestionKey={QuestionKey}; FallbackQuestion={FallbackQuestion}; CanContinue={CanContinue}.",
                CurrentQuestion?.QuestionKey,
                IsFallbackFreeText,
                CanContinue);
        }
    }

    /// <summary>
    /// Multi-select path: it only toggles and never submits, since several options may be chosen
    /// before continuing.
    /// </summary>
    public void ToggleOrSelectWithAutoAdvance(QuestionnaireQuestionOption option)
    {
        ToggleSelection(option);
    }

    public async Task ToggleOrSelectWithAutoAdvanceAsync(QuestionnaireQuestionOption option)
    {
        try
        {
            ToggleSelection(option);

            // Only a plain single-select question submits on pick; scale and multi-select wait for
            // Continue.
            if (IsSingleSelect && !IsMultiSelect)
            {
                // Hide the stale validation banner as soon as the user picks, since the
                // round-trip below can take a while.
                if (!string.IsNullOrWhiteSpace(InlineValidationMessage))
                {
                    InlineValidationMessage = null;
                }

                // Awaited directly rather than through ContinueCommand, so CanExecute is not
                // consulted here.
                await ContinueAsync().ConfigureAwait(false);
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "Onboarding questionnaire option selection failed. QuestionKey={QuestionKey}.",
                CurrentQuestion?.QuestionKey ?? "(none)");
        }
    }

    /// <summary>
    /// The method is async void as a command body; every exception is caught inside, so none reach
    /// the dispatcher.
    /// </summary>
    [RelayCommand]
    private async void Back()
    {
        // Set first so any auto-advance decision made while going back is suppressed; the finally
        // block resets it.
        SuppressAutoAdvanceOverride.Value = true;

        try
        {
            IsBusy = true;
            InlineValidationMessage = null;

            // With no refresh callback, back turns auto-advance off and moves on through the
            // next-step callback instead.
            if (_refreshCurrentProfileAndGoBackAsync is null)
            {
                AutoAdvanceEnabled = false;
                _setAutoAdvanceEnabled?.Invoke(false);
                _goToNextStep?.Invoke();
                return;
            }

            await _refreshCurrentProfileAndGoBackAsync().ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to navigate back to the previous onboarding profile step from the questionnaire.");
            BelrirelUserNotifier.ShowError(ErrorPresented, exception, "Could not go back", "Failed to navigate back.", logger: _logger);
        }
        finally
        {
            SuppressAutoAdvanceOverride.Value = false;
            IsBusy = false;
        }
    }

    /// <summary>
    /// The generated command guards this with CanContinue, but the auto-submit, single-option and
    /// ApplyQuestion paths call the method directly.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanContinue))]
    private async Task ContinueAsync()
    {
        if (CurrentQuestion is null)
        {
            return;
        }

        // Inputs are snapshotted before any await, so later edits in the UI cannot change what
        // gets submitted.
        var questionSnapshot = CurrentQuestion;
        var selectedOptionKey = SelectedOption?.OptionKey;
        // Keys are copied into a new list, so later changes to SelectedOptions do not alter the
        // request.
        IReadOnlyList<string>? selectedOptionKeys = IsMultiSelect
            ? [.. SelectedOptions.Select(option => option.OptionKey)]
            : null;
        var hasSelectedOption = IsMultiSelect ? SelectedOptions.Count > 0 : SelectedOption is not null;
        // Typed answers go as text: a numeric 7 is sent as "7", a boolean true as "True";
        // selection types send null text.
        string? answerText = IsFreeText || IsFallbackFreeText
            ? FreeTextAnswer
            : IsNumeric
                ? NumericAnswer?.ToString()
                : IsBoolean
                    ? BooleanAnswer?.ToString()
                    : null;

        // Cancels any earlier submission before this one starts; the checks below stop a
        // superseded call between awaits.
        var answerToken = BeginAnswerEvaluation();

        try
        {
            IsBusy = true;
            InlineValidationMessage = null;
            AnswerEvaluation? evaluation;

            // Thrown inside the try, so a missing facade lands in the general catch and is shown
            // to the user as an error.
            if (_belrirelApiClientFacade is null)
            {
                throw new InvalidOperationException("Onboarding API client is not configured.");
            }

            answerToken.ThrowIfCancellationRequested();

            // Starts or resumes the desktop flow on each submission to get the flow key the answer
            // is posted to.
            var activeFlow = await GetActiveFlowAsync(answerToken);

            answerToken.ThrowIfCancellationRequested();

            var response = await _belrirelApiClientFacade.SubmitAnswerAsync(
                activeFlow.OnboardingFlowKey,
                new SubmitQuestionnaireAnswerRequest
                {
                    QuestionKey = questionSnapshot.QuestionKey,
                    OptionKey = selectedOptionKey,
                    OptionKeys = selectedOptionKeys,
                    AnswerText = answerText
                },
                answerToken);

            answerToken.ThrowIfCancellationRequested();

            evaluation = response.Evaluation;

            if (evaluation is null)
            {
                throw new InvalidOperationException("Onboarding API did not return an answer evaluation.");
            }

            // A completed flow leaves the question untouched and hands off to the next step; with
            // no next-step callback the code falls through and applies the evaluation's question.
            if (evaluation.State == "completed" && _goToNextStep is not null)
            {
                _goToNextStep();
                return;
            }

            CurrentQuestion = evaluation.Question;
            // Raised explicitly so listeners still hear about the change when the evaluation
            // returns the same question instance, which the generated setter would ignore.
            OnPropertyChanged(nameof(CurrentQuestion));
            // Percentage to ratio: 40 becomes 0.4.
            ProgressRatio = evaluation is null ? 0 : evaluation.ProgressPercentage / 100f;
            CanGoBack = evaluation?.CanGoBack == true;

            // Answer inputs are cleared for the new question before any single-option preselection
            // below.
            SelectedOption = null;
            SelectedOptions = [];
            FreeTextAnswer = null;
            NumericAnswer = null;
            BooleanAnswer = null;
            ShouldFocusFreeTextAnswer = IsFreeText || IsFallbackFreeText;

            // A chip question with exactly one option is answered for the user and submitted again
            // recursively; this repeats for each following one-option question.
            if (evaluation?.Question is { AnswerType: "multi_select_chip" or "single_select_chip", Options.Count: 1 } singleOptionQuestion)
            {
                var singleOption = singleOptionQuestion.Options[0];

                if (singleOptionQuestion.AnswerType == "multi_select_chip")
                {
                    SelectedOptions = [singleOption];
                }
                else
                {
                    SelectedOption = singleOption;
                }

                // Yields before the recursive submit; the inner call cancels this call's token,
                // which has no effect here because this call returns right after.
                await Task.Yield();
                await ContinueAsync();
                return;
            }

            // hasSelectedOption describes the answer just sent, not the new question; auto-advance
            // is on only when the next question is single-select, the sent answer had a selection
            // and no suppression is active.
            AutoAdvanceEnabled = ShouldAutoAdvance(evaluation!.Question, hasSelectedOption);
            _setAutoAdvanceEnabled?.Invoke(AutoAdvanceEnabled);
            // A rejection message takes precedence over a completion message; when both are null
            // the banner clears.
            InlineValidationMessage = evaluation!.Rejection?.UserMessage ?? evaluation.CompletionMessage;

            await PersistLocalQuestionnaireResultAsync(
                evaluation,
                selectedOptionKey,
                selectedOptionKeys,
                questionSnapshot,
                hasSelectedOption);
        }
        catch (OperationCanceledException) when (answerToken.IsCancellationRequested)
        {
            // The filter limits this branch to cancellation of this call's own token; other
            // cancellations fall through to the general catch.
            _logger.LogDebug(
                "Onboarding answer evaluation was superseded by a newer event; suppressing the stale response.");
            return;
        }
        catch (ApiRequestException exception) when (exception.StatusCode == System.Net.HttpStatusCode.UnprocessableEntity)
        {
            // HTTP 422 is shown inline as a validation message instead of an error notification.
            InlineValidationMessage = exception.DisplayMessage;
        }
        catch (ApiRequestException exception) when (exception.Contract.Suggestion == BelrirelApiErrorSuggestion.RefreshSession)
        {
            // A refresh-session suggestion moves on through the next-step callback without showing
            // an error.
            _goToNextStep?.Invoke();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Onboarding questionnaire submission failed.");
            SuppressAutoAdvanceOverride.Value = true;
            BelrirelUserNotifier.ShowError(ErrorPresented, exception, "Could not save answer");
        }
        finally
        {
            // Runs on every path, including the completed and recursive ones, so the flag is
            // cleared and IsBusy dropped.
            SuppressAutoAdvanceOverride.Value = false;
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task ExitAsync()
    {
        try
        {
            await _exitAsync();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Exit from onboarding questionnaire failed.");
            BelrirelUserNotifier.ShowError(ErrorPresented, exception, "Could not exit", logger: _logger);
        }
    }

    /// <summary>
    /// Applies a start or resume response: it resets all inputs, turns auto-advance on whenever a
    /// question exists, and logs the presentation.
    /// </summary>
    internal void ApplyQuestion(QuestionnaireQuestionResponse response)
    {
        CurrentQuestion = response.Question;
        OnPropertyChanged(nameof(CurrentQuestion));
        ProgressRatio = response.ProgressPercentage / 100f;
        SelectedOption = null;
        SelectedOptions = [];
        FreeTextAnswer = null;
        NumericAnswer = null;
        BooleanAnswer = null;
        InlineValidationMessage = null;
        CanGoBack = response.CanGoBack;
        AutoAdvanceEnabled = response.Question is not null;
        ShouldFocusFreeTextAnswer = IsFreeText || IsFallbackFreeText;
        _setAutoAdvanceEnabled?.Invoke(AutoAdvanceEnabled);
        LogPresentedQuestion();

        // One-option chip questions are preselected and submitted unawaited, matching the
        // recursive path in ContinueAsync.
        if (response.Question?.AnswerType == "multi_select_chip" && response.Question.Options.Count == 1)
        {
            SelectedOptions = [response.Question.Options[0]];

            _ = ContinueAsync();
        }
        else if (response.Question?.AnswerType == "single_select_chip" && response.Question.Options.Count == 1)
        {
            SelectedOption = response.Question.Options[0];

            _ = ContinueAsync();
        }
    }

    internal void LogPresentedQuestion()
    {
        if (CurrentQuestion is null)
        {
            return;
        }

        // Deduplicates by order, so repeated change notifications for one question log a single
        // view event.
        if (CurrentQuestion.QuestionOrder == _lastPresentedQuestionOrder)
        {
            return;
        }

        _lastPresentedQuestionOrder = CurrentQuestion.QuestionOrder;
        Analytics.BelrirelAnalytics.TrackEvent(
            Analytics.BelrirelAnalyticsEventNames.OnboardingQuestionViewed,
            new Dictionary<string, object?>
            {
                [Analytics.BelrirelAnalyticsAttributeNames.QuestionKey] = CurrentQuestion.QuestionKey,
                [Analytics.BelrirelAnalyticsAttributeNames.QuestionOrder] = CurrentQuestion.QuestionOrder,
                [Analytics.BelrirelAnalyticsAttributeNames.OnboardingFlowKey] = CurrentQuestion.OnboardingFlowKey,
                [Analytics.BelrirelAnalyticsAttributeNames.AnswerType] = CurrentQuestion.AnswerType,
                [Analytics.BelrirelAnalyticsAttributeNames.PresentationHint] = CurrentQuestion.PresentationHint
            });
    }

    /// <summary>
    /// Checks run in this order: missing question, then the suppression flag, then type; only
    /// single-select with a selected answer returns true.
    /// </summary>
    private static bool ShouldAutoAdvance(QuestionnaireQuestion? question, bool hasSelectedOption)
    {
        if (question is null)
        {
            return false;
        }

        if (SuppressAutoAdvanceOverride.Value)
        {
            return false;
        }

        return question.AnswerType == "single_select_chip" && hasSelectedOption;
    }

    private ObservableCollection<QuestionnaireQuestionOption> _wiredSelectedOptions = [];

    private void WireSelectedOptionsCollection(
        ObservableCollection<QuestionnaireQuestionOption>? oldValue,
        ObservableCollection<QuestionnaireQuestionOption> newValue)
    {
        if (oldValue is not null)
        {
            oldValue.CollectionChanged -= OnSelectedOptionsCollectionChanged;
        }

        _wiredSelectedOptions = newValue;
        newValue.CollectionChanged += OnSelectedOptionsCollectionChanged;
    }

    /// <summary>
    /// Fires for edits made in place on the selection collection, which the generated property
    /// setter cannot see.
    /// </summary>
    private void OnSelectedOptionsCollectionChanged(
        object? sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(CanContinue));
        ContinueCommand.NotifyCanExecuteChanged();
    }

    private void ToggleSelection(QuestionnaireQuestionOption option)
    {
        ArgumentNullException.ThrowIfNull(option);

        if (IsMultiSelect)
        {
            // Matches by OptionKey rather than by reference, so an equivalent option instance
            // still toggles the existing entry off.
            var index = SelectedOptions
                .Select((candidate, candidateIndex) => new { candidate, candidateIndex })
                .FirstOrDefault(candidate => candidate.candidate.OptionKey == option.OptionKey)
                ?.candidateIndex;

            if (index is not null)
            {
                SelectedOptions.RemoveAt(index.Value);
            }
            else
            {
                SelectedOptions.Add(option);
            }

            OnPropertyChanged(nameof(CanContinue));
            return;
        }

        // Clicking the option that is already selected deselects it; any other option replaces the
        // selection.
        SelectedOption = SelectedOption?.OptionKey == option.OptionKey ? null : option;
        OnPropertyChanged(nameof(CanContinue));
    }

    private async Task PersistLocalQuestionnaireResultAsync(
        AnswerEvaluation? evaluation,
        string? selectedOptionKey,
        IReadOnlyList<string>? selectedOptionKeys,
        QuestionnaireQuestion questionSnapshot,
        bool hasSelectedOption)
    {
        _ = evaluation;
        _ = selectedOptionKey;
        _ = selectedOptionKeys;
        _ = questionSnapshot;
        _ = hasSelectedOption;

        await Task.CompletedTask;
    }

    /// <summary>
    /// The platform is fixed to "desktop"; the response carries the flow key used for submissions.
    /// </summary>
    private Task<StartOrResumeQuestionnaireResponse> GetActiveFlowAsync(CancellationToken cancellationToken = default)
    {
        if (_belrirelApiClientFacade is null)
        {
            throw new InvalidOperationException("Onboarding API client is not configured.");
        }

        return _belrirelApiClientFacade.StartOrResumeAsync(
            new StartOrResumeQuestionnaireRequest
            {
                Platform = "desktop"
            },
            cancellationToken);
    }
}
