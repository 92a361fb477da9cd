/*
 * Lists survey answers as one cell each, showing the question text in the current language.
 */
using GaltaNia.Leads;
using GaltaNia.Resources;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherRequirmentDetailView : ContentView
    {
        public OtherRequirmentDetailView (ICollection<CustomerSurveyAnswerModel> model)
		{
			InitializeComponent ();
            this.BuildCells(model);
		}

        public void BuildCells(ICollection<CustomerSurveyAnswerModel> data)
        {
            // Clearing lets a repeated call replace the rows rather than append to them.
            this.MainStack.Children.Clear();

            foreach (var q in data)
            {
                // Writes the chosen text into the caller's own model objects, not a copy.
                q.Question = Language.IsEnglish() ? q.Question : q.QuestionUrdu;
                this.MainStack.Children.Add(new OtherRequirementCell(q));
            }
        }
    }
}
