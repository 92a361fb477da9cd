/*
 * Shows a modal page where the user filters a given list of areas by name or description and picks
 * one. The constructor wires the cancel icon, search box and list taps. Each keystroke rebuilds
 * the list from the full collection. Tapping an area closes the page and raises AreaAdded with the
 * tap arguments.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using System.Net.Http;

#endregion

namespace GaltaNia
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class AreaSearch : ContentPage
    {
        #region Fields
        private List<Area> areas;
        #endregion

        #region Events
        public event EventHandler AreaAdded;
        #endregion

        #region Constructors
        public AreaSearch(List<Area> areas)
		{
            this.areas = areas;
			InitializeComponent ();

            var iconTap = new TapGestureRecognizer();
            iconTap.Tapped += CancelTap_Tapped;
            CancelImage.GestureRecognizers.Add(iconTap);

            SearchEntry.TextChanged += SearchEntry_TextChanged;

            ResultsListView.ItemTapped += ResultsListView_ItemTapped;
            // Before any search, the list shows every area sorted by name.
            ResultsListView.ItemsSource = areas.OrderBy(c => c.Name).ToArray(); ;
        }
        #endregion

        #region Event Handlers
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _IsTapped = false;
        }
        /// <summary>
        /// Set on the first tap so a second tap before the page closes raises AreaAdded only once;
        /// OnAppearing clears it again.
        /// </summary>
        private bool _IsTapped = false;
        void ResultsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                if (e.Item is Area)
                {
                    Navigation.PopModalAsync();
                    AreaAdded?.Invoke(this, e);
                }
            }
        }
        void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The match is case-sensitive, and empty text matches every area.
            var results = areas.ToArray().Where(c => c.Name.Contains(e.NewTextValue) || (c.Description != null && c.Description.Contains(e.NewTextValue)));
            ResultsListView.ItemsSource = results.OrderBy(c => c.Name).ToArray();
        }
        void CancelTap_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        #endregion
    }
}
