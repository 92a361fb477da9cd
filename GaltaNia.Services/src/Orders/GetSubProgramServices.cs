/*
 * Fetches what a sub-program offers by SubProgramId: the response returns a ServiceModel list plus
 * SurveyModelForMobile surveys, each holding its QuestionModelForMobile questions.
 */
using GaltaNia.Api;
using GaltaNia.Customer;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders
{
    public class GetSubProgramServicesRequest : RestRequest
    {
        public override string Resource => "api/command/GetSubProgramServices";

        public Guid SubProgramId { get; set; }
    }
    public class GetSubProgramServicesResponse : RestResponse
    {
        /// <summary>
        /// Both collections start empty, not null, on construction.
        /// </summary>
        public GetSubProgramServicesResponse()
        {
            Services = new List<ServiceModel>();
            Survey = new List<SurveyModelForMobile>();
        }
        public List<ServiceModel> Services { get; set; }
        public ICollection<SurveyModelForMobile> Survey { get; set; }
    }

    public class SurveyModelForMobile
    {
        public SurveyModelForMobile()
        {
            Questions = new List<QuestionModelForMobile>();
        }

        /// <summary>
        /// Id is nullable, so a survey may arrive without one.
        /// </summary>
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public SurveyType SurveyType { get; set; }
        public Guid SubProgramId { get; set; }
        public ICollection<QuestionModelForMobile> Questions { get; set; }
    }

    public class QuestionModelForMobile
    {
        public Guid Id { get; set; }
        public Guid SurveyId { get; set; }
        public string Name { get; set; }
        public string Urdu { get; set; }
        public string HelpText { get; set; }
        /// <summary>
        /// Options is carried as one string rather than as a list of choices.
        /// </summary>
        public string Options { get; set; }
        public bool IsRequired { get; set; }
        /// <summary>
        /// Questions are not sorted here; SortingOrder is carried so callers can order them within
        /// a survey.
        /// </summary>
        public int SortingOrder { get; set; }
        public QuestionType Type { get; set; }

        /// <summary>
        /// Answer holds the reply to this question, kept apart from the fields that define the
        /// question.
        /// </summary>
        public string Answer { get; set; }
    }
}
