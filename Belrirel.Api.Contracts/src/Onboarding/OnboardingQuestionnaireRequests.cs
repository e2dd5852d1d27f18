/*
 * Request bodies for an onboarding questionnaire: one to start it, one to save the options picked
 * for a single question, and one to submit a list of answers. Each one names the questionnaire by
 * id and version.
 */
using System;
using System.Collections.Generic;
using Belrirel.Api.Contracts.Onboarding.Models;

namespace Belrirel.Api.Contracts.Onboarding
{
    public class SaveOnboardingQuestionnaireAnswerRequest
    {
        public Guid QuestionnaireId { get; set; }
        public int Version { get; set; }
        public Guid QuestionId { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null unless it is set.
        /// </summary>
        public List<Guid> SelectedOptionIds { get; set; }
    }

    public class StartOnboardingQuestionnaireRequest
    {
        public Guid QuestionnaireId { get; set; }
        public int Version { get; set; }
    }

    public class SubmitOnboardingQuestionnaireRequest
    {
        public Guid QuestionnaireId { get; set; }
        public int Version { get; set; }
        public List<QuestionnaireAnswer> Answers { get; set; }
    }
}
