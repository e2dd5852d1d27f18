/*
 * View model for the onboarding questionnaire page. When the page is presented it loads the
 * questionnaire status from the service. A missing or completed questionnaire, or a failed load,
 * sends the user back to the root; a not-started one is started first, and the current question
 * and selection are then rebuilt from the returned snapshot. Selections are kept in a local
 * dictionary keyed by question id. Continue saves each answer to the service and moves forward,
 * and on the last question it submits every stored answer instead. Finishing navigates back to the
 * root and may show a paywall once per user.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Ui.Features.Onboarding;

[PageRoute(
    "onboarding-questionnaire",
    typeof(RouteState),
    typeof(OnboardingQuestionnaireView))]
public sealed partial class OnboardingQuestionnaireViewModel : PageViewModelBase
{
    private readonly IQuestionnaireService _questionnaireService;
    private readonly PaywallService _paywallService;
    private readonly UserSessionManager _userSessionManager;
    private readonly ILogger<OnboardingQuestionnaireViewModel> _logger;
    /// <summary>
    /// Selected option ids per question id. It is rebuilt from snapshot answers and overwritten by
    /// SaveCurrentSelectionLocally on Back and Continue. It is the source for restoring a
    /// question's selection and for BuildAnswers on submit.
    /// </summary>
    private readonly Dictionary<Guid, List<Guid>> _answersByQuestionId = [];

    /// <summary>
    /// Latest snapshot from the service, replaced after start, save and submit; Questions is read
    /// from it.
    /// </summary>
    private OnboardingQuestionnaireSnapshot? _currentSnapshot;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanGoBack))]
    [NotifyCanExecuteChangedFor(nameof(BackCommand))]
    private int _currentQuestionIndex;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanContinue))]
    [NotifyPropertyChangedFor(nameof(IsSingleSelect))]
    [NotifyPropertyChangedFor(nameof(IsMultiSelect))]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private QuestionnaireQuestion? _currentQuestion;

    [ObservableProperty]
    private float _progressRatio;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanContinue))]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private QuestionnaireQuestionOption? _selectedOption;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanContinue))]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private ObservableCollection<QuestionnaireQuestionOption> _selectedOptions = [];

    /// <summary>
    /// True while Continue awaits the service. Continue, Back and Exit are disabled meanwhile, so
    /// the user cannot move or send a second request mid-call.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanContinue))]
    [NotifyPropertyChangedFor(nameof(CanGoBack))]
    [NotifyPropertyChangedFor(nameof(CanExit))]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    [NotifyCanExecuteChangedFor(nameof(BackCommand))]
    [NotifyCanExecuteChangedFor(nameof(ExitCommand))]
    private bool _isSavingAnswer;

    public OnboardingQuestionnaireViewModel(
        IQuestionnaireService questionnaireService,
        PaywallService paywallService,
        UserSessionManager userSessionManager,
        IMessenger messenger,
        ILogger<OnboardingQuestionnaireViewModel> logger)
    {
        _questionnaireService = questionnaireService;
        _paywallService = paywallService;
        _userSessionManager = userSessionManager;
        Messenger = messenger;
        _logger = logger;

        // The field initializer assigns SelectedOptions without raising OnSelectedOptionsChanged.
        // Setting it again here through the property attaches the CollectionChanged handler to the
        // starting collection.
        ResetState();
    }

    /// <summary>
    /// Falls back to an empty list so Count checks work before a snapshot exists.
    /// </summary>
    private IReadOnlyList<QuestionnaireQuestion> Questions => _currentSnapshot?.Questionnaire.Questions ?? [];

    public bool IsSingleSelect => CurrentQuestion?.SelectionMode == QuestionnaireSelectionMode.SingleSelect;
    /// <summary>
    /// Any selection mode other than SingleSelect is treated as multi-select.
    /// </summary>
    public bool IsMultiSelect => CurrentQuestion is not null && CurrentQuestion.SelectionMode != QuestionnaireSelectionMode.SingleSelect;
    /// <summary>
    /// At least one option must be picked for the current question's mode.
    /// </summary>
    public bool CanContinue => GetCurrentSelectedOptionIds().Count > 0 && !IsSavingAnswer;
    public bool CanGoBack => CurrentQuestionIndex > 0 && !IsSavingAnswer;
    public bool CanExit => !IsSavingAnswer;

    public override async ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
    {
        await InitializeAsync(token);
    }

    public async Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        var snapshotResult = await _questionnaireService.GetStatusAsync(cancellationToken);

        await snapshotResult.Match(
            async snapshot =>
            {
                _currentSnapshot = snapshot;
                // A null or already completed snapshot leaves nothing to answer, so the user is
                // sent to the root.
                if (_currentSnapshot is null || _currentSnapshot.Status == QuestionnaireStatus.Completed)
                {
                    NavigateToPostOnboardingRoute();
                    return;
                }

                if (_currentSnapshot.Status == QuestionnaireStatus.NotStarted)
                {
                    var startResult = await _questionnaireService.StartQuestionnaireAsync(_currentSnapshot.Questionnaire.Id, _currentSnapshot.Questionnaire.Version, cancellationToken);
                    await startResult.Match(
                        startedSnapshot =>
                        {
                            _currentSnapshot = startedSnapshot;
                            return Task.CompletedTask;
                        },
                        error =>
                        {
                            _logger.LogError("Failed to start onboarding questionnaire: {Error}", error);
                            NavigateToPostOnboardingRoute();
                            return Task.CompletedTask;
                        });
                }

                // The start call may have replaced the snapshot with null or a completed one; in
                // that case no question is shown.
                if (_currentSnapshot is null || _currentSnapshot.Status == QuestionnaireStatus.Completed)
                {
                    return;
                }

                HydrateFromSnapshot();
            },
            error =>
            {
                _logger.LogError("Failed to load onboarding questionnaire status: {Error}", error);
                NavigateToPostOnboardingRoute();
                return Task.CompletedTask;
            });
    }

    [RelayCommand(CanExecute = nameof(CanGoBack))]
    private void Back()
    {
        // Stores the selection only in the local dictionary, so coming back to this question
        // restores it; nothing is sent to the service.
        SaveCurrentSelectionLocally();
        SetCurrentQuestionState(CurrentQuestionIndex - 1);
    }

    [RelayCommand(CanExecute = nameof(CanExit))]
    private Task Exit() => FinishOnboardingAsync();

    [RelayCommand(CanExecute = nameof(CanContinue))]
    private async Task Continue()
    {
        if (_currentSnapshot is null || CurrentQuestion is null)
        {
            return;
        }

        // Must run before BuildAnswers so the last question's selection is included in the
        // submission.
        SaveCurrentSelectionLocally();

        IsSavingAnswer = true;
        try
        {
            // Example: with 5 questions, index 4 satisfies 4 >= 4 and submits; indexes 0 to 3 save
            // and advance.
            var shouldSubmit = Questions.Count > 0 && CurrentQuestionIndex >= Questions.Count - 1;
            if (shouldSubmit)
            {
                // Only questions with a non-empty stored selection are sent, in questionnaire
                // order.
                var submitResult = await _questionnaireService.SubmitAsync(BuildAnswers());
                var isSubmitted = false;
                await submitResult.Match(
                    snapshot =>
                    {
                        _currentSnapshot = snapshot;
                        isSubmitted = true;
                        return Task.CompletedTask;
                    },
                    error =>
                    {
                        _logger.LogError("Failed to submit onboarding questionnaire: {Error}", error);
                        return Task.CompletedTask;
                    });

                // On failure the page stays on the last question, and Continue can be pressed
                // again once IsSavingAnswer is reset.
                if (isSubmitted)
                {
                    await FinishOnboardingAsync();
                }

                return;
            }

            // Computed before the await from the current index; Math.Min keeps it within the
            // question list.
            var nextQuestionIndex = Math.Min(CurrentQuestionIndex + 1, Questions.Count - 1);
            var saveResult = await _questionnaireService.SaveAnswerAsync(CurrentQuestion.Id, GetCurrentSelectedOptionIds());
            await saveResult.Match(
                snapshot =>
                {
                    _currentSnapshot = snapshot;
                    // Replaces the local dictionary with the server's answers, so selections
                    // stored only by Back are kept only if the snapshot also holds them.
                    RefreshAnswersFromSnapshot();
                    SetCurrentQuestionState(nextQuestionIndex);
                    return Task.CompletedTask;
                },
                error =>
                {
                    // On failure the current question and its selection stay as they are.
                    _logger.LogError("Failed to save answer for question {QuestionId}: {Error}", CurrentQuestion.Id, error);
                    return Task.CompletedTask;
                });
        }
        finally
        {
            IsSavingAnswer = false;
        }
    }

    /// <summary>
    /// Adding or removing items does not change the SelectedOptions reference, so CanContinue and
    /// the command state are refreshed here instead.
    /// </summary>
    private void SelectedOptionsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(CanContinue));
        ContinueCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Moves the handler from the old collection to the new one, so only the collection in use is
    /// observed.
    /// </summary>
    partial void OnSelectedOptionsChanged(ObservableCollection<QuestionnaireQuestionOption>? oldValue, ObservableCollection<QuestionnaireQuestionOption> newValue)
    {
        if (oldValue is not null)
        {
            oldValue.CollectionChanged -= SelectedOptionsCollectionChanged;
        }

        if (newValue is not null)
        {
            newValue.CollectionChanged += SelectedOptionsCollectionChanged;
        }

        OnPropertyChanged(nameof(CanContinue));
        ContinueCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Picks the starting question in three steps: the snapshot's current question, then the first
    /// question without a stored answer, then the last question.
    /// </summary>
    private void HydrateFromSnapshot()
    {
        if (_currentSnapshot is null || Questions.Count == 0)
        {
            ResetState();
            return;
        }

        RefreshAnswersFromSnapshot();

        var questionIndex = -1;
        if (_currentSnapshot.CurrentQuestionId.HasValue)
        {
            // Example: if CurrentQuestionId matches the third question, the index is 2; an id not
            // in the list gives -1 and falls through.
            questionIndex = Questions.ToList().FindIndex(q => q.Id == _currentSnapshot.CurrentQuestionId.Value);
        }

        if (questionIndex < 0)
        {
            // A question with an empty answer list still counts as answered here, because only key
            // presence is checked.
            questionIndex = Questions.ToList().FindIndex(q => !_answersByQuestionId.ContainsKey(q.Id));
        }

        if (questionIndex < 0)
        {
            questionIndex = Math.Max(Questions.Count - 1, 0);
        }

        SetCurrentQuestionState(questionIndex);
    }

    private void RefreshAnswersFromSnapshot()
    {
        _answersByQuestionId.Clear();
        if (_currentSnapshot is null)
        {
            return;
        }

        foreach (var answer in _currentSnapshot.Answers)
        {
            // Copies each list, so later edits do not touch the snapshot's data.
            _answersByQuestionId[answer.QuestionId] = answer.SelectedOptionIds.ToList();
        }
    }

    private void SetCurrentQuestionState(int questionIndex)
    {
        if (Questions.Count == 0)
        {
            ResetState();
            return;
        }

        // Clamping keeps any requested index valid; for example, -1 becomes 0 and 10 becomes Count
        // - 1.
        CurrentQuestionIndex = Math.Clamp(questionIndex, 0, Questions.Count - 1);
        CurrentQuestion = Questions[CurrentQuestionIndex];

        // Returns a copy, so it is unaffected by later changes to the dictionary.
        var selectedOptionIds = GetSelectedOptionIds(CurrentQuestion.Id);
        if (CurrentQuestion.SelectionMode == QuestionnaireSelectionMode.SingleSelect)
        {
            // Uses the first option in questionnaire order whose id is stored. The other selection
            // property is cleared, so GetCurrentSelectedOptionIds reads only the one that matches
            // the mode.
            SelectedOption = CurrentQuestion.Options.FirstOrDefault(option => selectedOptionIds.Contains(option.Id));
            SelectedOptions = [];
        }
        else
        {
            // A new collection is assigned each time, which rewires the CollectionChanged handler
            // through OnSelectedOptionsChanged.
            SelectedOptions = new ObservableCollection<QuestionnaireQuestionOption>(
                CurrentQuestion.Options.Where(option => selectedOptionIds.Contains(option.Id)));
            SelectedOption = null;
        }

        RecalculateProgressRatio();
    }

    private void RecalculateProgressRatio()
    {
        // Counts the current question as reached. Example: index 2 of 5 questions gives 3/5 = 0.6,
        // and the last question gives 1.0.
        ProgressRatio = Questions.Count == 0
            ? 0f
            : (CurrentQuestionIndex + 1f) / Questions.Count;
    }

    private List<Guid> GetSelectedOptionIds(Guid questionId)
    {
        if (_answersByQuestionId.TryGetValue(questionId, out var selectedOptionIds))
        {
            return selectedOptionIds.ToList();
        }

        return [];
    }

    private void SaveCurrentSelectionLocally()
    {
        if (CurrentQuestion is null)
        {
            return;
        }

        // Overwrites any earlier entry. An empty selection is stored as an empty list, which
        // BuildAnswers then leaves out.
        _answersByQuestionId[CurrentQuestion.Id] = GetCurrentSelectedOptionIds();
    }

    private List<QuestionnaireAnswer> BuildAnswers()
    {
        return Questions
            .Where(question => _answersByQuestionId.TryGetValue(question.Id, out var selectedOptions) && selectedOptions.Count > 0)
            .Select(question => new QuestionnaireAnswer(question.Id, _answersByQuestionId[question.Id].ToList()))
            .ToList();
    }

    private List<Guid> GetCurrentSelectedOptionIds()
    {
        if (CurrentQuestion is null)
        {
            return [];
        }

        if (CurrentQuestion.SelectionMode == QuestionnaireSelectionMode.SingleSelect)
        {
            // Returns one id or none, depending on whether an option is selected.
            return SelectedOption is not null ? [SelectedOption.Id] : [];
        }

        return SelectedOptions.Select(option => option.Id).ToList();
    }

    private void ResetState()
    {
        // Clears the local answers as well as the visible question and selection.
        _answersByQuestionId.Clear();
        CurrentQuestionIndex = 0;
        CurrentQuestion = null;
        ProgressRatio = 0f;
        SelectedOption = null;
        SelectedOptions = [];
    }

    private void NavigateToPostOnboardingRoute()
    {
        // Sends nothing when Messenger is null.
        Messenger?.Send(new NavigateBackToRootMessage());
    }

    private async Task FinishOnboardingAsync()
    {
        // Navigation is requested before the upsell check, so any paywall appears after leaving
        // this page.
        NavigateToPostOnboardingRoute();
        await ShowPostOnboardingUpsellAsync();
    }

    private async Task ShowPostOnboardingUpsellAsync()
    {
        var userId = _userSessionManager.GetUserId();
        // The paywall is shown at most once per user. Users with a valid subscription return
        // before the flag is set.
        if (UserConfig.Settings.Onboarding.GetPostOnboardingUpsellShown(userId))
        {
            return;
        }

        if (_userSessionManager.HasValidSubscription())
        {
            return;
        }

        // The flag is saved before the paywall is awaited, so it stays set however the paywall
        // call ends.
        UserConfig.Settings.Onboarding.SetPostOnboardingUpsellShown(userId);
        UserConfig.SaveSettings();

        await _paywallService.ShowPaywall(PaywallReason.FirstAppOpen);
    }
}
