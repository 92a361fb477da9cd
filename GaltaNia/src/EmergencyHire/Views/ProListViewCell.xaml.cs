/*
 * Code-behind for a compiled XAML view that loads its markup and holds a Guid callback for its
 * host to set.
 */
using System;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using GaltaNia.Data;


namespace GaltaNia.EmergencyHire.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProListViewCell : ContentView
    {
        public ProListViewCell()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Stays null until a caller assigns it.
		/// </summary>
		public Action<Guid> OnTapped { get; set; }

	}
}
