/*
 * Shows a page listing the crews of one sub-program and opens a crew's detail page when one is
 * tapped. The constructor stores both ids, builds the XAML, then starts loading. Loading fetches
 * the crews, sets each crew's Review to its count of rated jobs, and binds the result to the list.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Crews;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListCrew : ContentPage
    {
        public Guid SubProgramId { set; get; }

        public Guid ProgramId { set; get; }

        public ListCrew(Guid SubProgramId, Guid ProgramId)
        {
            this.SubProgramId = SubProgramId;
            this.ProgramId = ProgramId;
            // InitializeComponent runs before BindData because BindData assigns ItemsSource on
            // ListOfCrew, which the XAML creates.
            InitializeComponent();
            // BindData is not awaited, so the constructor returns before the crews load and the
            // list fills in when the service call completes.
            BindData();
        }

        async void BindData()
        {
            var Crews = await Registry.Get<ICrewService>().GetCrewsByProgram(this.SubProgramId);
            foreach(var crew in Crews)
            {
                // Counts the rated jobs only; a crew with no rated jobs gets 0.
                crew.Review = crew.Ratings
                    .Count(x => x.EmployeeRating.HasValue);

                var EmployeeReviews = crew.Ratings
                    .Where(x => !string.IsNullOrEmpty(x.EmployeeReview))
                    .Select(x => new JobRatingModel
                    {
                        EmployeeReview = x.EmployeeReview,
                        DateCreated = x.DateCreated,
                        Customer = x.Customer
                    });
            }
            // Each Review is set before ItemsSource is assigned, so the list binds to the computed
            // counts.
            ListOfCrew.ItemsSource = Crews;
        }

        private void ListOfCrew_ItemTapped(object sender, ItemTappedEventArgs args)
        {
            var item = args.Item as CrewModel;
            // Tapped items that are not CrewModel are ignored. Otherwise the detail page opens
            // with the crew's id, its sub-program and false.
            if (item != null)
                Navigation.PushAsync(new CrewDetail(item.CrewId, item.SubProgramId, false));
        }
    }
}
