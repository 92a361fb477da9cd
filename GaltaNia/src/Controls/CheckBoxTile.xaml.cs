/*
 * A tile that shows a ServiceModel and lets the user toggle a checkbox by tapping the tile, its
 * label or the box itself. Each toggle is reported through MessagingCenter as "TileChecked",
 * carrying the current checked state.
 */
using System;
using GaltaNia.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBoxTile : ContentView
    {
        readonly ServiceModel Model;

        public CheckBoxTile(ServiceModel serviceModel)
        {
            BindingContext = serviceModel;
            Model = serviceModel;
            InitializeComponent();

            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TileClicked;
            DefaultCheckBox.CheckedChanged += CheckedChanged;
            GestureRecognizers.Add(tapGestureRecognizer);
            // The same recognizer is added to the label as well, so tapping the text also toggles
            // the tile.
            TextLabel.GestureRecognizers.Add(tapGestureRecognizer);
            // The prefix appears when either an original amount or a fixed rate is set.
            if(Model.OrignalAmount.HasValue || Model.FixedRate.HasValue)
            {
                startText.Text = "Starting from ";
            }
        }

        void CheckedChanged(object sender, Messier16.Forms.Controls.CheckedChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                CheckedThroughMessage();
            });
        }

        void TileClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(()=>
            {
                // The flip runs queued on the main thread, and the new value is broadcast right
                // after it.
                DefaultCheckBox.SetValue(Messier16.Forms.Controls.Checkbox.CheckedProperty, !DefaultCheckBox.Checked);
                CheckedThroughMessage();
            });            
        }

        /// <summary>
        /// Flips the tile's selection as a tap does.
        /// </summary>
        public void ToggleSelection()
        {
            // The toggle is queued rather than immediate, so Checked may not have changed yet when
            // this returns.
            TileClicked(this, EventArgs.Empty);
        }

        void CheckedThroughMessage()
        {
            // Subscribers receive this tile as the sender, along with the checked state read at
            // send time.
            MessagingCenter.Send<CheckBoxTile, bool>(this, "TileChecked", DefaultCheckBox.Checked);
        }
    }
}
