using GaltaNia.Data;
using GaltaNia.Resources;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewPro : ContentPage
    {
        private Guid JobId;
        private Guid EmployeeId;

        public event EventHandler Reviewed;

        public ReviewPro(Guid jobId, Guid employeeId)
        {
            JobId = jobId;
            EmployeeId = employeeId;

            InitializeComponent();

            SubmitButton.Clicked += SubmitButton_Clicked;

            // Cancel pops the modal without saving and without raising Reviewed.
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked));
        }

        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            // The job, its pro, the customer and the two review fields are sent. The cast
            // truncates, and the XAML uses Standard precision with five items, so whole stars 0 to
            // 5 are expected; 0 means nothing was tapped.
            var review = new Crews.ReviewCrewModel
            {
                JobId = JobId,
                EmployeeId = EmployeeId,
                CustomerId = Identity.LoggedInUser.CustomerId,
                Review = Review.Text,
                Rating = (int)Rating.Value
            };

            if (!await Registry.Get<Crews.ICrewService>().ReviewCrew(review))
            {
                await DisplayAlert(Global.Error, Global.ErrorTryAgain, Global.Ok);
                return;
            }
            // Listeners are told only after the save returns, before the modal page closes.
            Reviewed?.Invoke(this, new EventArgs());
            MessagingCenter.Send(this, "ReviewPro");

            await Navigation.PopModalAsync();
        }

        public async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
    }
}
