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
            // Only the job id and the two review fields are set; EmployeeId is not sent. The cast
            // truncates, and the XAML uses Standard precision with five items, so whole stars 0 to
            // 5 are expected; 0 means nothing was tapped.
            DMJob job = new DMJob
            {
                Id = JobId,
                EmployeeReview = Review.Text,
                EmployeeRating = (int)Rating.Value
            };

            JobService jobService = new JobService();
            await jobService.JobEmployeeReview(job);
            // Listeners are told only after the save returns, before the modal page closes.
            Reviewed?.Invoke(this, new EventArgs());

            await Navigation.PopModalAsync();
        }

        public async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
    }
}
