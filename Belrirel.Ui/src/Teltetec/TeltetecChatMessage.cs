/*
 * Models one entry in a per-hand coaching chat, which is a prompt, a user action or coach
 * feedback, as an observable object for data binding. The static factories normalize text before
 * constructing, and CreateCoachFeedback decides which text leads and whether a full deal is
 * attached. Display flags are computed from the observable fields, and the
 * NotifyPropertyChangedFor attributes re-raise change notifications for those derived flags so
 * bound views refresh. ShowFullDealToggle also reads a global user setting, and changing that
 * setting raises no notification from this object.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Shared.UserConfiguration;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecChatMessage : ObservableObject
{
    /// <summary>
    /// Fixed at construction, but HasFullDeal also requires FullDeal to still hold meaningful text,
    /// so clearing FullDeal later hides the deal even while this flag is true.
    /// </summary>
    private readonly bool _hasFullDeal;

    /// <summary>
    /// The prompt, user-action and coach message properties all return this same normalized text,
    /// and the view picks one by Kind.
    /// </summary>
    [NotifyPropertyChangedFor(
        nameof(PromptMessage),
        nameof(UserActionMessage),
        nameof(CoachMessage))]
    [ObservableProperty]
    private string _primaryText;

    [NotifyPropertyChangedFor(
        nameof(FullDealMessage),
        nameof(HasFullDeal),
        nameof(ShowFullDealMessage),
        nameof(ShowFullDealToggle),
        nameof(ShowTellMeMoreButton))]
    [ObservableProperty]
    private string _fullDeal;

    [NotifyPropertyChangedFor(nameof(HasRating))]
    [ObservableProperty]
    private DecisionRating? _rating;

    [ObservableProperty]
    private BrilliancyRule? _brilliantMatch;

    [NotifyPropertyChangedFor(
        nameof(IsPrompt),
        nameof(IsFromUser),
        nameof(IsCoachFeedback))]
    [ObservableProperty]
    private TeltetecChatMessageKind _kind;

    /// <summary>
    /// The active message offers a "tell me more" button only while collapsed.
    /// </summary>
    [NotifyPropertyChangedFor(
        nameof(ShowFullDealMessage),
        nameof(ShowTellMeMoreButton))]
    [ObservableProperty]
    private bool _isExpanded;

    /// <summary>
    /// Non-active messages get a toggle instead, unless AlwaysShowFullDeal is set.
    /// </summary>
    [NotifyPropertyChangedFor(
        nameof(ShowFullDealToggle),
        nameof(ShowTellMeMoreButton))]
    [ObservableProperty]
    private bool _isCurrentActiveMessage;

    public TeltetecChatMessage(
        int handNumber,
        string primaryText,
        string fullDeal,
        TeltetecChatMessageKind kind,
        DecisionRating? rating = null,
        BrilliancyRule? brilliantMatch = null,
        bool hasFullDeal = false)
    {
        HandNumber = handNumber;
        _primaryText = primaryText;
        _fullDeal = fullDeal;
        _kind = kind;
        _rating = rating;
        _brilliantMatch = brilliantMatch;
        _hasFullDeal = hasFullDeal;
    }

    public int HandNumber { get; }

    public bool HasRating => Rating.HasValue;

    public bool IsPrompt => Kind == TeltetecChatMessageKind.Prompt;

    public bool IsFromUser => Kind == TeltetecChatMessageKind.UserAction;

    public bool IsCoachFeedback => Kind == TeltetecChatMessageKind.CoachFeedback;

    public string PromptMessage => NormalizeDisplayText(PrimaryText);

    public string UserActionMessage => NormalizeDisplayText(PrimaryText);

    public string CoachMessage => NormalizeDisplayText(PrimaryText);

    public string FullDealMessage => NormalizeDisplayText(FullDeal);

    public bool HasFullDeal => _hasFullDeal && HasMeaningfulText(FullDeal);

    public bool ShowFullDealMessage => IsExpanded && HasFullDeal;

    public bool ShowFullDealToggle =>
        HasFullDeal && !IsCurrentActiveMessage &&
        !UserConfig.Settings.Teltetec.AlwaysShowFullDeal;

    public bool ShowTellMeMoreButton => IsCurrentActiveMessage && !IsExpanded && HasFullDeal;

    public static TeltetecChatMessage CreatePrompt(int handNumber, string prompt)
    {
        return new TeltetecChatMessage(
            handNumber,
            NormalizeDisplayText(prompt),
            string.Empty,
            TeltetecChatMessageKind.Prompt);
    }

    public static TeltetecChatMessage CreateUserAction(int handNumber, string action)
    {
        return new TeltetecChatMessage(
            handNumber,
            NormalizeDisplayText(action),
            string.Empty,
            TeltetecChatMessageKind.UserAction);
    }

    public static TeltetecChatMessage CreateCoachFeedback(
        int handNumber,
        string quickHit,
        string explanation,
        string fullDeal,
        DecisionRating? rating = null,
        IReadOnlyList<BrilliancyRule>? brilliantMatches = null)
    {
        bool hasQuickHit = HasMeaningfulText(quickHit);
        // A full deal is kept only alongside a quick hit. For example, an empty quickHit with
        // explanation "Raise" gives primary text "Raise" and no full deal.
        bool hasFullDeal = hasQuickHit && HasMeaningfulText(fullDeal);
        string primaryText = hasQuickHit
            ? NormalizeDisplayText(quickHit)
            : NormalizeDisplayText(explanation);

        return new TeltetecChatMessage(
            handNumber,
            primaryText,
            hasFullDeal ? NormalizeDisplayText(fullDeal) : string.Empty,
            TeltetecChatMessageKind.CoachFeedback,
            rating,
            brilliantMatches is { Count: > 0 } ? brilliantMatches[0] : null,
            hasFullDeal);
    }

    /// <summary>
    /// Trims whitespace, then leading dash, bullet and space characters. For example, "  - Fold "
    /// becomes "Fold". Null or whitespace input returns an empty string.
    /// </summary>
    public static string NormalizeDisplayText(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return string.Empty;

        string trimmed = text.Trim();
        string normalized = trimmed.TrimStart('-', '•', '–', '—', ' ');

        // If the text was only markers, such as "--", the trimmed original is returned rather than
        // an empty string.
        return string.IsNullOrWhiteSpace(normalized)
            ? trimmed
            : normalized;
    }

    /// <summary>
    /// Marker-only text such as "--" therefore still counts as meaningful.
    /// </summary>
    private static bool HasMeaningfulText(string? text)
    {
        return !string.IsNullOrWhiteSpace(NormalizeDisplayText(text));
    }
}

/// <summary>
/// Selects which of the IsPrompt, IsFromUser and IsCoachFeedback flags is true.
/// </summary>
public enum TeltetecChatMessageKind
{
    Prompt,
    UserAction,
    CoachFeedback
}
