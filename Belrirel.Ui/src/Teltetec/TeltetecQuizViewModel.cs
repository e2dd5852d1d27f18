/*
 * Builds a bindable view of one quiz from an API quiz and the user's completion info, copying quiz
 * and author fields into observable properties and turning hands or saved answers into decision
 * view models. The completion flags drive two computed properties, Status and IsArchiveLocked, and
 * the attributes on their inputs raise change notifications for them. The parameterless
 * constructor leaves every property at its default.
 */
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Api.Contracts.Teltetec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Belrirel.Ui.Shared.Teltetec;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecQuizViewModel : ObservableObject
{
    public Guid Id { get; init; }
    
    [ObservableProperty] 
    public partial string Title { get; set; } = "";
    
    [ObservableProperty] 
    public partial DateOnly PublishDate { get; set; } = DateOnly.FromDateTime(DateTime.Now);
    
    [ObservableProperty] 
    public partial string Intro { get; set; } = "";
    
    [ObservableProperty] 
    public partial string AuthorName { get; set; } = "";
    
    [ObservableProperty] 
    public partial string AuthorPitch { get; set; } = "";
    
    [ObservableProperty] 
    public partial string ImageUrl { get; set; } = "";
    
    [ObservableProperty] 
    public partial Bitmap? AuthorImage { get; set; }
    
    /// <summary>
    /// HandsToPlay feeds IsArchiveLocked, so bindings to that property must be told when it
    /// changes; for example, 0 hands with neither completion flag set gives a locked quiz.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(IsArchiveLocked))]
    [ObservableProperty] 
    public partial int HandsToPlay { get; set; }
    
    [ObservableProperty] 
    public partial List<string> Tags { get; set; } = [];
    
    [ObservableProperty] 
    public partial List<TeltetecDecisionViewModel> Decisions { get; set; } = [];
    
    [ObservableProperty] 
    public partial List<TeltetecUserAnswer>? UserAnswers { get; set; }
    
    /// <summary>
    /// Both completion flags feed Status and IsArchiveLocked; without these attributes, bindings to
    /// those computed values would go stale.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(Status), nameof(IsArchiveLocked))]
    [ObservableProperty] 
    public partial bool IsCompleted { get; set; }
    
    [NotifyPropertyChangedFor(nameof(Status), nameof(IsArchiveLocked))]
    [ObservableProperty] 
    public partial bool IsIncomplete { get; set; }
    
    [ObservableProperty]
    public partial double? Score { get; set; }
    
    // Computed:
    public bool IsArchiveLocked => HandsToPlay == 0 && !IsCompleted && !IsIncomplete;
    
    /// <summary>
    /// Completed takes priority, so if both flags are true the status is Completed, and with
    /// neither flag set it is NotStarted.
    /// </summary>
    public TeltetecQuizStatus Status => IsCompleted 
        ? TeltetecQuizStatus.Completed 
        : (IsIncomplete ? TeltetecQuizStatus.Incomplete : TeltetecQuizStatus.NotStarted);
    
    public TeltetecQuizViewModel()
    {
    }

    /// <summary>
    /// A null completionInfo leaves both flags false and Score null.
    /// </summary>
    public TeltetecQuizViewModel(TeltetecQuiz quiz, TeltetecUserCompletionInfo completionInfo)
    {
        Id = quiz.Id;
        Title = quiz.Title;
        PublishDate = quiz.PublishDate;
        Intro = quiz.Intro;
        AuthorName = quiz.Author.Name;
        AuthorPitch = quiz.Author.Pitch;
        ImageUrl = quiz.Author.ImageUrl;
        Tags = quiz.Tags;
        // A count of zero sends decisions down the answer-only path below and can lock the
        // archive.
        HandsToPlay = quiz.Hands.Count;
        // Missing saved answers become an empty list, so the decision building below always has a
        // list to search.
        UserAnswers = quiz.UserAnswers ?? new List<TeltetecUserAnswer>();
        IsCompleted = completionInfo?.IsCompleted ?? false;
        IsIncomplete = completionInfo?.HasProgress ?? false;
        
        // With hands, each decision pairs a hand with the first saved answer whose TeltetecHandId
        // matches, or none. Without hands, decisions are rebuilt from saved answers alone, indexed
        // in answer order.
        Decisions = quiz.Hands.Count > 0 
            ? quiz.Hands.Select((hand, i) => 
                TeltetecDecisionViewModel.Create(hand, i, UserAnswers?.FirstOrDefault(a => a.TeltetecHandId == hand.Id))).ToList()
            : (UserAnswers ?? []).Select((answer, i) => 
                TeltetecDecisionViewModel.CreateFromAnswer(answer, i)).ToList();
        
        Score = completionInfo?.Score;
    }
}
