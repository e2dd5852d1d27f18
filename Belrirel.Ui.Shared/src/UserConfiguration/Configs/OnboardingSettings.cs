/*
 * Keeps per-user onboarding state in two dictionaries keyed by user id: the last known
 * questionnaire status and whether the post-onboarding upsell has been shown. Blank or whitespace
 * ids count as no user, so reads return null or false and writes are ignored.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Api.Contracts.Onboarding.Models;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs
{
    /// <summary>
    /// Snapshot of one user's questionnaire status; SetQuestionnaireStatus stamps UpdatedOn with
    /// the current UTC time on every write.
    /// </summary>
    public class CachedQuestionnaireStatus
    {
        public QuestionnaireStatus? Status { get; set; }
        public Guid? QuestionnaireId { get; set; }
        public int? QuestionnaireVersion { get; set; }
        public DateTimeOffset UpdatedOn { get; set; }
    }

    public partial class OnboardingSettings : ObservableObject
    {
        [ObservableProperty]
        public partial Dictionary<string, CachedQuestionnaireStatus> QuestionnaireStatusByUserId { get; set; } = new();

        public CachedQuestionnaireStatus? GetQuestionnaireStatus(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                return null;
            }
            return QuestionnaireStatusByUserId.GetValueOrDefault(userId);
        }

        public void SetQuestionnaireStatus(string userId, QuestionnaireStatus? status, Guid? questionnaireId = null, int? questionnaireVersion = null)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                return;
            }

            // Replaces any earlier entry wholesale, so an omitted id or version becomes null
            // rather than keeping its previous value.
            QuestionnaireStatusByUserId[userId] = new CachedQuestionnaireStatus
            {
                Status = status,
                QuestionnaireId = questionnaireId,
                QuestionnaireVersion = questionnaireVersion,
                UpdatedOn = DateTimeOffset.UtcNow
            };
        }

        [ObservableProperty]
        public partial Dictionary<string, bool> PostOnboardingUpsellShownByUserId { get; set; } = new();

        public bool GetPostOnboardingUpsellShown(string userId)
        {
            // An unknown user yields false, since GetValueOrDefault returns the bool default.
            return !string.IsNullOrWhiteSpace(userId)
                   && PostOnboardingUpsellShownByUserId.GetValueOrDefault(userId);
        }

        public void SetPostOnboardingUpsellShown(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                return;
            }

            PostOnboardingUpsellShownByUserId[userId] = true;
            // The entry is changed in place, which bypasses the generated property setter, so the
            // change notification is raised by hand.
            OnPropertyChanged(nameof(PostOnboardingUpsellShownByUserId));
        }
    }
}
