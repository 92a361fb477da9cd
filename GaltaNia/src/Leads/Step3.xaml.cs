/*
 * Third step of the lead wizard. On first appearance with a connection, it builds grouped service
 * checkboxes from Services, or shows a labor-description field when there are none. Selections
 * live on the SaveLeadModel bound as BindingContext. A CheckBoxTile is built from each
 * ServiceModel, and Next reads IsSelected back from that same ServiceList, joins the chosen Ids
 * into SelectedService with the labor text, and advances the wizard. Both the appearing path and
 * the Next path check connectivity first and alert when offline.
 */
using Badge.Plugin;
using GaltaNia.Common;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Leads
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Step3 : StepPageBase
  {
    public bool IsLoaded { get; set; }
    public Step3()
    {
      InitializeComponent();
    }

    protected override async void OnAppearing()
    {
      base.OnAppearing();
      // IsLoaded stops the list being built again on every reappearance; without it the headings
      // and tiles would be appended a second time.
      if (!IsLoaded)
      {
        if (CrossConnectivity.Current.IsConnected)
        {
          // Set before the awaits, so the build runs only once even if the page appears again
          // while it is still in progress.
          IsLoaded = true;
          await GoForwardAnimation();
          TransformData(Services);
          // Next stays off from the XAML until the services are shown.
          NextButton.IsEnabled = true;
          await BackwardForwardAnimation();
        }
        else
        {
          // Left false so that a later appearance retries the load once a connection exists.
          IsLoaded = false;
          await this.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection,GaltaNia.Resources.Global.Ok);
        }
      }
    }
    void TransformData(List<ServiceModel> data)
    {
      // Null or empty data takes the else branch, so the page falls back to free-text labor
      // details instead of tiles.
      if (data != null && data.Count() > 0)
      {
        var model = BindingContext as SaveLeadModel;
        model.ServiceList = data;
        LaborStack.IsVisible = false;
        ServiceStack.IsVisible = true;
        // Headings are ordered by GroupName and tiles within each group by SortingOrder. With
        // groups Paint and Floors, the Floors heading and its tiles come first.
        var groups = model.ServiceList.GroupBy(c => c.GroupName).OrderBy(c => c.Key);
        foreach (var group in groups)
        {
          this.ServiceStack.Children.Add(new Label()
          {
            Text = group.Key,
            FontSize = 21,
            Margin = new Thickness(0, 10, 0, 10),
            TextColor = (Color)Application.Current.Resources["Primary"],
            LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
          });
          var tiles = group.OrderBy(c => c.SortingOrder);
          foreach (var tile in tiles)
          {
            this.ServiceStack.Children.Add(new Controls.CheckBoxTile(tile));
          }
        }
      }
      else
      {
        ServiceStack.IsVisible = false;
        LaborStack.IsVisible = true;
        ManualLaborLabel.Text = GaltaNia.Resources.Global.OptionalPleaseFillOutLaborDetailsBelow;
      }

    }
    // The page fades while the services are put in and comes back once they are shown.
    Task GoForwardAnimation() => Content.FadeTo(0.5, 250);
    Task BackwardForwardAnimation() => Content.FadeTo(1, 250);
    protected override ProgressBar ProgressBar => this.WizardProgressBar;
    public List<ServiceModel> Services { get; set; }
    private async void NextButton_Clicked(object sender, EventArgs e)
    {
      // Disabled so repeated taps cannot run this twice during the awaits; every path turns it
      // back on once they end.
      NextButton.IsEnabled = false;
      if (CrossConnectivity.Current.IsConnected)
      {
        if (this.Wizard != null)
        {
          SaveLeadModel model = BindingContext as SaveLeadModel;
          List<string> errorCollection = new List<string>();
          // A selection is required only when services exist; with an empty list the labor-only
          // path passes validation.
          if (model.ServiceList.Count > 0)
          {
            bool serviceSelected = model.ServiceList.Any(x => x.IsSelected);
            if (!serviceSelected)
            {
              errorCollection.Add(GaltaNia.Resources.Global.PleaseSelectAtleastOneService);
            }
          }
          if (errorCollection.Count > 0)
          {
            await this.DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, string.Join(Environment.NewLine, errorCollection), GaltaNia.Resources.Global.Ok);
            NextButton.IsEnabled = true;
          }
          else
          {
            if (model != null)
            {
              // Selected Ids 3 and 7 give SelectedService "3,7".
              var services = model.ServiceList.Where(x => x.IsSelected).Select(s => s.Id).ToArray();
              model.SelectedService = string.Join(",", services);
              model.LaborDescription = LaborDescription.Text;
            }
            // The model is filled before NextAsync, so the following step sees the chosen services
            // and labor text.
            await this.Wizard.NextAsync(this);
            NextButton.IsEnabled = true;
          }
        }
      }
      else
      {
        await this.DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
        NextButton.IsEnabled = true;
      }
    }
  }
}
