/*
 * Builds an emergency-hire order wizard over one shared SaveOrderModel and saves the finished
 * order. The constructor seeds the model, and RegisterPagesAsync then loads the saved addresses
 * and the sub-program's metadata to build the ordered page list. That list runs: pre-survey
 * questions, service selection, post-survey questions, address, optional quantities, date and
 * time, crew list, crew profile, summary, description, pictures, and a finish page. The finish
 * page calls OnFinish, which prepares and saves the model and then broadcasts success or shows an
 * error. GetSurveyPage and GetDataSource turn each survey question into a page bound to that
 * question.
 */
using GaltaNia.Api;
using GaltaNia.Common;
using GaltaNia.EmergencyHire.Views;
using GaltaNia.Identity;
using GaltaNia.Messaging;
using GaltaNia.Orders;
using GaltaNia.ProfileCrew;
using GaltaNia.Resources;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.EmergencyHire
{
    partial class EmergencyHireWizard : AsyncWizard<SaveOrderModel>
    {
        /// <summary>
        /// The single order instance that every page edits and that OnFinish finally saves.
        /// </summary>
        private SaveOrderModel _Model = new SaveOrderModel();

        public bool IsOrderSubmitted { get; set; }

        /// <summary>
        /// Zeroes both amounts so that a fresh order starts with no labor or material cost.
        /// </summary>
        public EmergencyHireWizard(INavigation navigation, Guid ProgramId, Guid SubProgramId, bool ShowQuantityStep) : base(navigation)
        {
            _Model.SubProgramId = SubProgramId;
            _Model.ProgramId = ProgramId;
            _Model.ShowQuantityStep = ShowQuantityStep;
            _Model.LaborAmount = 0;
            _Model.MaterialAmount = 0;
        }

        /// <summary>
        /// Exposes the same instance the constructor seeded, so the base wizard and the pages all
        /// work on one object.
        /// </summary>
        protected override SaveOrderModel Model { get { return _Model; } }
        protected override string Title { get { return Global.SelectOption; } }

        /// <summary>
        /// Returns the pages in the order they are shown; on a failed or offline load it returns an
        /// empty list after an alert.
        /// </summary>
        protected override async Task<List<IWizardPage>> RegisterPagesAsync()
        {
            var pages = new List<IWizardPage>();
            var lstAddresses = Registry.Get<IMobileService>().GetAddresses();
            Model.AddressesList = lstAddresses.Select(x => new DropDownItem()
            {
                Description = $"{x.AddressLine1}, {(string.IsNullOrWhiteSpace(x.Landmark) ? string.Empty : (x.Landmark + ", "))}{x.City}",
                Name = x.Area,
                Value = x.Id.ToString()
            }).ToArray();

            var service = Registry.Get<IOrderService>();
            GetSubProgramServicesResponse subProgramServices = null;
            subProgramServices = await service.GetSubprogramMetaData(_Model.SubProgramId);

            // The metadata request is awaited first, and pages are built only when the device is
            // online, a response came back, and it carries no errors.
            if (CrossConnectivity.Current.IsConnected && subProgramServices != null && (subProgramServices.Errors == null || !subProgramServices.Errors.Any()))
            {
                #region Survey
                if (subProgramServices != null && subProgramServices.Survey != null)
                {
                    // Among the pre-type surveys, the one whose Name sorts last is used.
                    var survey = subProgramServices.Survey.Where(c => c.SurveyType == Customer.SurveyType.Pre).OrderByDescending(c => c.Name).FirstOrDefault();
                    if (survey != null)
                    {
                        // Replaces the model's question list with the pre-survey questions in
                        // SortingOrder, so their answers travel with the order.
                        _Model.Questions = survey.Questions.OrderBy(c => c.SortingOrder).ToList();
                        foreach (var item in _Model.Questions)
                        {
                            var page = GetSurveyPage(item);
                            if (page != null)
                            {
                                pages.Add(page);
                            }
                        }
                    }

                }
                #endregion Survey

                #region Service selection
                var lstServices = new List<ServiceModel>();
                if (subProgramServices != null && subProgramServices.Services != null)
                {
                    lstServices = subProgramServices.Services;
                }

                // Gets an empty list when the metadata has no services, so the page always
                // receives a non-null collection.
                pages.Add(new SelectServices()
                {
                    Services = lstServices
                });


                #endregion Service selection

                #region Survey
                if (subProgramServices != null && subProgramServices.Survey != null)
                {
                    var survey = subProgramServices.Survey.Where(c => c.SurveyType == Customer.SurveyType.Post).OrderByDescending(c => c.Name).FirstOrDefault();
                    if (survey != null)
                    {
                        var orderquestions = survey.Questions.OrderBy(c => c.SortingOrder);
                        // The ids are captured so that only these post-survey questions get pages
                        // below, not the pre-survey questions already paged.
                        var ids = orderquestions.Select(x => x.Id).ToList();
                        if (orderquestions.Any())
                        {
                            _Model.Questions.AddRange(orderquestions);
                        }

                        // Walks the model's list rather than the survey's, so each page binds to
                        // the question object the order will save.
                        foreach (var item in _Model.Questions.Where(x => ids.Contains(x.Id)))
                        {
                            var page = GetSurveyPage(item);
                            if (page != null)
                            {
                                pages.Add(page);
                            }
                        }
                    }
                }
                #endregion Survey

                // Binds the chosen address to the model's SelectedAddress property.
                pages.Add(new SelectAddressPage() { Question = Global.PleaseSelectTheAddressWhereYouWantTheService, PropertyName = "SelectedAddress", DataSource = Model.AddressesList });
                // The quantities come before the crews so that the bill summary prices them.
                if (_Model.ShowQuantityStep)
                {
                    pages.Add(new ServicesQuantity());
                }

                pages.Add(new DateTimePrefrences());
                // The crew list, the chosen crew's profile and the bill summary; the date page skips
                // to the summary when no crew list came back, and "get free estimate" skips the
                // profile and the summary.
                pages.Add(new SelectPro());
                pages.Add(new CrewProfileStepPage(_Model));
                pages.Add(new Summary());

                // Binds to the model's OtherDescription property; the prompt marks the step as
                // optional.
                pages.Add(new ProjectDescription() { Question = Global.OptionalPleaseDescribeAboutYourProjectBelowThisWillHelpCrewsUnderstandAboutYourProject, PropertyName = "OtherDescription" });
                pages.Add(new AddPictures() { Question = "Help pros understand the situation better – share photos of what's wrong.", PropertyName = "Pictures" });
                // Hooks OnFinish to the closing page, which is the only route by which this wizard
                // saves an order.
                pages.Add(new FinishPage() { Finished = OnFinish, ThankYou = Global.ThankYou, Description = "Our representative will call you shortly. You can also enquire about your order by calling at 0300-000-0000." });
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(Global.ConnectionProblem, Global.PleaseMakeSureYouAreConnectedToInternetPleaseTryAgainAfterSomeTime, "", "Cancel");
                return pages;
            }
            return pages;

        }

        /// <summary>
        /// Saves the order once the closing page is finished.
        /// </summary>
        private async void OnFinish(object sender, EventArgs e)
        {
            // Prepare runs before the save so that the model is ready to send.
            _Model.Prepare();
            // Stores the outcome so that code holding the wizard can check whether the order went
            // through.
            IsOrderSubmitted = await Registry.Get<IOrderService>().SaveOrder(_Model);
            if (IsOrderSubmitted)
            {
                // Broadcasts ProjectIsAdded so that subscribers can react to the new order.
                MessagingCenter.Send(Application.Current, DomainEvent.ProjectIsAdded);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(Global.Error, Global.SomethingWentWrong, Global.Ok);
            }
        }

        /// <summary>
        /// Maps one question to a page bound to it; types with no page, Textbox included, give null
        /// and are left out of the wizard.
        /// </summary>
        private IWizardPage GetSurveyPage(QuestionModelForMobile question)
        {
            // Uses the English name when the app language is English, otherwise the Urdu text.
            string title = Language.IsEnglish() ? question.Name : question.Urdu;
            switch (question.Type)
            {
                case Customer.QuestionType.Textbox:
                    return null;
                case Customer.QuestionType.Editor:
                    return new EditorPage()
                    {
                        Question = title,
                        IsRequired = question.IsRequired,
                        BindingContext = question,
                        PropertyName = "Answer"
                    };
                case Customer.QuestionType.CheckboxList:
                    // Multi-select questions write their answers to the question's Answer
                    // property.
                    return new CheckboxListPage()
                    {
                        Question = title,
                        IsQuestionRequired = question.IsRequired,
                        DataSource = GetDataSource(question).ToArray(),
                        BindingContext = question,
                        PropertyName = "Answer"
                    };
                // Dropdown and radio-list questions share the single-choice radio page, which also
                // takes the options and the required flag.
                case Customer.QuestionType.Dropdown:
                case Customer.QuestionType.RadioButtonList:
                    return new RadioButtonGroupPage(GetDataSource(question).ToArray(), question.IsRequired)
                    {
                        IsQuestionRequired = question.IsRequired,
                        Question = title,
                        BindingContext = question
                    };
            }
            return null;
        }

        /// <summary>
        /// Yields one item per comma-separated option, using the trimmed text as both name and
        /// value.
        /// </summary>
        private static IEnumerable<DropDownItem> GetDataSource(QuestionModelForMobile question)
        {
            // A null Options string yields nothing, and empty entries are dropped. For example,
            // "Red, Blue,,Green" gives Red, Blue and Green.
            var options = (question.Options ?? string.Empty).Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim());
            foreach (var item in options)
            {
                yield return new DropDownItem { Name = item, Value = item };
            }
        }
    }
}
