/*
 * Shows a summary control supplied by the caller, placing it inside this view's DataStack layout
 * once the XAML has loaded.
 */
using System.Runtime.CompilerServices;
using GaltaNia.Controls;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DetailSummaryView : global::Xamarin.Forms.ContentView {
        public DetailSummaryView(SummaryViewControl control) {
            this.InitializeComponent();
            // DataStack is set up by InitializeComponent, so adding the control has to come after
            // that call.
            DataStack.Children.Add(control);
        }
    }
}
