/*
 * Shows a profile card bound to the given view model and, when tapped, pushes a modal popup for
 * the stored employee and sub-program ids. A flag set on tap and cleared after the push task
 * finishes keeps rapid taps from stacking popups.
 */
using System;
using GaltaNia.Leads.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
     [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class CrewProfileView : ContentView
    {
        /// <summary>
        /// True while a modal push is in flight; taps arriving meanwhile are ignored, not queued.
        /// </summary>
        private bool _IsTapped;
        public Guid _EmployeeId { get; set; }
        public Guid _SubProgramId { get; set; }
        public CrewProfileView (ProProfileViewModel model, Guid EmployeeId, Guid SubProgramId)
        {

            InitializeComponent();
            BindingContext = model;
            _EmployeeId     = EmployeeId;
            _SubProgramId   = SubProgramId;
            // Attached to the whole view, so a tap anywhere on the card opens the popup.
            var TapGesture = new TapGestureRecognizer();
            TapGesture.Tapped += TapGesture_Tapped;
            GestureRecognizers.Add(TapGesture);
        }
        /// <summary>
        /// Opens the pro's profile in a modal; further taps wait until the push has finished.
        /// </summary>
        void TapGesture_Tapped(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                Navigation.PushModalAsync(new ProfileCrew.CrewProfilePopup(_EmployeeId, _SubProgramId)).ContinueWith(OnTapTaskCompleted);
            }
        }
        /// <summary>
        /// Runs as the push task's continuation; clearing the flag here re-enables tapping.
        /// </summary>
        void OnTapTaskCompleted(System.Threading.Tasks.Task task){
         if( task.IsCompleted ){
            _IsTapped = false;
         }
        }
    }
}
