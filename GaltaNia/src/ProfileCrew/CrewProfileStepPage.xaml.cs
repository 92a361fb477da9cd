/*
 * Shows a crew's profile as one step of a wizard. Each time the page appears, it fetches the crew
 * named by the model's ids, stores it on the model and rebuilds the profile views. The Next button
 * then advances the wizard.
 */
using System;
using System.Threading.Tasks;
using GaltaNia.Common;
using GaltaNia.Crews;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace GaltaNia.ProfileCrew
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrewProfileStepPage : StepPageBase
    {
        private readonly ICrewDisplayModel _Model;

        /// <summary>
        /// True only after a Bind has finished and until the page disappears.
        /// </summary>
        public bool IsLoaded { get; set; }

        protected override ProgressBar ProgressBar => WizardProgressBar;

        public CrewProfileStepPage(ICrewDisplayModel model)
        {
            _Model = model;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Queued on the main thread so Bind's changes to MainStack run there; OnAppearing
            // returns before the crew has loaded.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Bind();
            });
        }

        /// <summary>
        /// Loads the chosen crew onto the model and shows its profile.
        /// </summary>
        async Task Bind()
        {
            _Model.CrewModel = await Registry.Get<ICrewService>().GetCrewsById(_Model.CrewId, _Model.SubProgramId);
            // Cleared first so that appearing again replaces the views rather than adding a second
            // copy.
            MainStack.Children.Clear();
            CrewProfileDetails.AddProfileViews(MainStack, _Model.CrewModel);
            IsLoaded = true;
        }

        /// <summary>
        /// Hire Pro: the crew stays on the model and the wizard moves on.
        /// </summary>
        async void NextButtonClicked(object sender, EventArgs e)
        {
            await Wizard.NextAsync(this);
        }

        protected override void OnDisappearing()
        {
            IsLoaded = false;
        }
    }
}
