/*
 * Offers two tappable tiles that each start a different wizard with the page's program and
 * sub-program ids. A tap dims its tile, sets a flag, builds the wizard and launches it.
 * OnAppearing clears both flags each time the page shows, and the Cancel toolbar item pops this
 * page off the modal stack.
 */
using System;
using GaltaNia.Leads;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDecision : ContentPage
    {
        /// <summary>
        /// Set once in the constructor, which takes the sub-program id before the program id, so
        /// callers must pass them in that order.
        /// </summary>
        private readonly Guid ProgramId;
        private readonly Guid SubProgramId;
        /// <summary>
        /// Only the crew wizard receives this flag.
        /// </summary>
        private readonly bool ShowQuantityStep;

        /// <summary>
        /// Set true by the matching tap handler and reset to false in OnAppearing.
        /// </summary>
        public bool IsCustomerContactTileClicked { get; set; }
        public bool IsCrewContactTileClicked { get; set; }
        /// <summary>
        /// Page where the customer picks how to proceed: the crew tile opens EmergencyHireWizard,
        /// the customer tile opens LeadWizard. Both wizards get the same program and sub-program
        /// ids.
        /// </summary>
        public ContactDecision(Guid subProgramId, Guid programId, bool showQuantityStep)
        {
            ProgramId = programId;
            SubProgramId = subProgramId;
            ShowQuantityStep = showQuantityStep;

            // Must run before the tiles are used below, because it assigns the ContactCrewTile and
            // ContactCustomerTile fields from the XAML.
            InitializeComponent();

            Title = GaltaNia.Resources.Global.SelectOption;
            // The lambda calls the virtual CancelClicked, so a subclass override takes effect.
            ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", () => CancelClicked()));
            var ContactCrewTileTapGestureRecognizer = new TapGestureRecognizer();
            ContactCrewTileTapGestureRecognizer.Tapped += CrewContactTileClicked;
            ContactCrewTile.GestureRecognizers.Add(ContactCrewTileTapGestureRecognizer);

            var ContactCustomerTileTapGestureRecognizer = new TapGestureRecognizer();
            ContactCustomerTileTapGestureRecognizer.Tapped += CustomerContactTileClicked;
            ContactCustomerTile.GestureRecognizers.Add(ContactCustomerTileTapGestureRecognizer);

        }

        async void CustomerContactTileClicked(object sender, EventArgs e)
        {
            ContactCustomerTile.Opacity = 0.2;
            IsCustomerContactTileClicked = true;
            // The lead wizard always has its quantity step; its pages are built before it starts.
            var wizard = new LeadWizard(Navigation, ProgramId, SubProgramId);
            await wizard.BuildWizardAsync();
            await wizard.LaunchAsync(false);
        }

        async void CrewContactTileClicked(object sender, EventArgs e)
        {
            ContactCrewTile.Opacity = 0.2;
            IsCrewContactTileClicked = true;
            var wizard = new EmergencyHire.EmergencyHireWizard(Navigation, ProgramId, SubProgramId, ShowQuantityStep);
            // Same order as the lead wizard: pages are built before launch.
            await wizard.BuildWizardAsync();
            await wizard.LaunchAsync(false);
        }

        public virtual void CancelClicked()
        {
            // The pop is not awaited, so this returns before the navigation finishes.
            Navigation.PopModalAsync();
        }

        protected override void OnAppearing()
        {
            IsCrewContactTileClicked = false;
            IsCustomerContactTileClicked = false;
        }
    }
}
