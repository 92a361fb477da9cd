/*
 * Builds the page sequence for a lead wizard around one SaveLeadModel that the pages read and
 * write. RegisterPagesAsync loads the user's addresses and the sub-program's metadata. It then
 * orders the pages: one per pre-survey question, the services step, one per post-survey question,
 * then fixed pages for quantities, description, address, pictures, Step4, Step5 and the finish
 * screen. GetSurveyPage turns each survey question into a page bound to that question object, so
 * answers land in the question's Answer property inside Model.Questions.
 */
using GaltaNia.Common;
using GaltaNia.Orders;
using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.Leads
{
    class LeadWizard : AsyncWizard<SaveLeadModel>
    {
        /// <summary>
        /// The _Model field initializer runs before the base constructor, so _Model already exists
        /// here. Both amounts start at zero.
        /// </summary>
        public LeadWizard(INavigation navigation, Guid ProgramId, Guid SubProgramId) : base(navigation)
        {
            _Model.SubProgramId = SubProgramId;
            _Model.ProgramId = ProgramId;
            _Model.LaborAmount = 0;
            _Model.MaterialAmount = 0;
        }

        SaveLeadModel _Model = new SaveLeadModel();

        protected override async Task<List<IWizardPage>> RegisterPagesAsync()
        {
            List<IWizardPage> pages = new List<IWizardPage>();

            // Addresses are fetched synchronously before the metadata await. Each becomes a
            // dropdown item whose Description joins AddressLine1, Landmark and City with commas,
            // as in "A,B,C", and whose Value is the address Id as text.
            var list = GaltaNia.Registry.Get<IMobileService>().GetAddresses();
            
            _Model.AddressesList = list.Select(x => new DropDownItem()
            {
                Description = x.AddressLine1 + "," + x.Landmark + "," + x.City,
                Name = x.Area,
                Value = x.Id.ToString()
            }).ToArray();

            var service = GaltaNia.Registry.Get<IOrderService>();
            GetSubProgramServicesResponse response = null;
                        
            response = await service.GetSubprogramMetaData(_Model.SubProgramId);                       

            List<ServiceModel> servicesList = new List<ServiceModel>();
            // With a null response, no survey pages are added and Step3 receives an empty services
            // list.
            if(response != null)
            {
                if(response.Survey != null)
                {
                    // If several Pre surveys exist, the one whose Name sorts last wins; for names
                    // "Alpha" and "Beta", "Beta" is used. Its questions, sorted by SortingOrder,
                    // become Model.Questions and set the order of the pages.
                    var inspectionSurvey = response.Survey.Where(c => c.SurveyType == Customer.SurveyType.Pre).OrderByDescending(c => c.Name).FirstOrDefault();
                    if (inspectionSurvey != null)
                    {
                        Model.Questions = inspectionSurvey.Questions.OrderBy(c => c.SortingOrder).ToList();
                        foreach (var question in Model.Questions)
                        {
                            var page = GetSurveyPage(question);
                            if(page != null)
                            {
                                pages.Add(page);
                            }
                        }
                    }
                }
                servicesList = new List<ServiceModel>();
                if (response.Services != null)
                {
                    servicesList = response.Services;
                }
                
            }

            pages.Add(new Step3 { Services = servicesList });

            if (response != null)
            {
                if (response.Survey != null)
                {
                    // Uses the same last-Name rule as above, but selects the Post survey.
                    var preInspectionSurvey = response.Survey.Where(c => c.SurveyType == Customer.SurveyType.Post).OrderByDescending(c => c.Name).FirstOrDefault();
                    if (preInspectionSurvey != null)
                    {
                        var preInspectionQuestions = preInspectionSurvey.Questions.OrderBy(c => c.SortingOrder).ToList();
                        var ids = preInspectionQuestions.Select(x => x.Id).ToList();
                        if (preInspectionQuestions != null)
                        {
                            Model.Questions.AddRange(preInspectionQuestions);
                        }
                        // Post questions are appended to Model.Questions so they are kept with the
                        // rest. Only questions whose Id is in ids get pages here, so the
                        // pre-survey pages are not built a second time.
                        foreach (var question in Model.Questions.Where(x => ids.Contains(x.Id)))
                        {
                            var page = GetSurveyPage(question);
                            if (page != null)
                            {
                                pages.Add(page);
                            }
                        }
                    }
                }
            }

            pages.Add(new ServicesQuantity());
            pages.Add(new EditorPage { Question = Global.OptionalPleaseDescribeAboutYourProjectBelowThisWillHelpCrewsUnderstandAboutYourProject, PropertyName = "OtherDescription" });
            pages.Add(new SelectAddressPage { Question =  Global.PleaseSelectTheAddressWhereYouWantTheService, PropertyName = "SelectedAddress", DataSource = Model.AddressesList });            
            pages.Add(new AddPictures { Question =  Global.DoYouWantToShareWorkRelatedPictureWithPro, PropertyName = "Pictures" });
            pages.Add(new Step4());
            // Step5 uploads the work photos and saves the lead.
            pages.Add(new Step5());
            pages.Add(new FinishPage  { ThankYou = Global.ThankYou, Title = " "});
            
            return pages;
        }

        IWizardPage GetSurveyPage(GaltaNia.Orders.QuestionModelForMobile question)
        {
            // When the language is not English, the page shows the Urdu text.
            string questionString = GaltaNia.Resources.Language.IsEnglish() ? question.Name : question.Urdu;
            switch (question.Type)
            {
                case GaltaNia.Customer.QuestionType.Textbox:
                case GaltaNia.Customer.QuestionType.Editor:
                    // Textbox and Editor questions share the free-text page. Its required flag
                    // comes from the question.
                    return new EditorPage { Question = questionString, IsRequired = question.IsRequired, BindingContext = question, PropertyName = "Answer" };

                case GaltaNia.Customer.QuestionType.CheckboxList:
                    return new CheckboxListPage { Question = questionString, IsQuestionRequired = question.IsRequired, DataSource = GetDataSource(question).ToArray(), BindingContext = question, PropertyName = "Answer" };

                case GaltaNia.Customer.QuestionType.RadioButtonList:
                case GaltaNia.Customer.QuestionType.Dropdown:
                    return new RadioButtonListPage { Question = questionString, DataSource = GetDataSource(question).ToArray(), BindingContext = question, PropertyName = "Answer" };

                // Single checkboxes and unknown types get no page; callers skip the null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Yields items lazily; the callers call ToArray, so the options string is parsed once per
        /// page.
        /// </summary>
        static IEnumerable<DropDownItem> GetDataSource(GaltaNia.Orders.QuestionModelForMobile question)
        {
            // A null Options string gives no items. For example, "Small, Large,,Medium " yields
            // Small, Large and Medium, because empty entries are dropped and each remaining part
            // is trimmed.
            IEnumerable<string> options = (question.Options ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim());
            foreach (string option in options)
            {
                yield return new DropDownItem{ Name = option, Value = option };
            }
        }

        /// <summary>
        /// The wizard base reads this same _Model instance, which the constructor and
        /// RegisterPagesAsync fill.
        /// </summary>
        protected override SaveLeadModel Model
        {
            get { return _Model; }
        }

        protected override string Title
        {
            get
            {
                return GaltaNia.Resources.Global.Lead;
            }
        }
    }
}
