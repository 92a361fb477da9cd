/*
 * Shows a supplied list of portfolio image models as thumbnails and opens the tapped one in a
 * modal image page. The constructor stores the list before InitializeComponent and LoadImages, so
 * flexLayout exists when each thumbnail is added. Each thumbnail keeps its model as
 * BindingContext, and the tap handler reads the name and creation time back from it.
 */
using FFImageLoading.Forms;
using GaltaNia.Common;
using GaltaNia.Crews;
using GaltaNia.Helpers;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePortfolioView : ContentView
    {
        readonly List<CrewPortfolioImageModel> _Model;

        public ProfilePortfolioView(List<CrewPortfolioImageModel> model)
        {
            _Model = model;

            InitializeComponent();

            LoadImages();
        }

        void LoadImages()
        {
            // An empty list adds no thumbnails, and a null list throws here.
            foreach (var m in _Model)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += Image_Tapped;
                var image = new CachedImage
                {
                    Margin = new Thickness(0, 0, 0, 10),
                    Source = CommonHelper.DocumentSourceString(m.Path),
                    WidthRequest = 120,
                    CacheDuration = TimeSpan.FromSeconds(0),
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 120,
                    BindingContext = m,
                    BackgroundColor = (Color)Application.Current.Resources["LightBackgroundColor"],
                    GestureRecognizers = { tap }
                };

                flexLayout.Children.Add(image);
            }
        }

        async void Image_Tapped(object sender, EventArgs e)
        {
            // Taps from anything other than a CachedImage bound to a portfolio model are ignored.
            if (sender is CachedImage imageSender && imageSender.BindingContext is CrewPortfolioImageModel model)
            {
                await Navigation.PushModalAsync(new NavigationPage(new ImageViewPage(imageSender.Source, model.Name, model.Created, false)));
            }
        }
    }
}
