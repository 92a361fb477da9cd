using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    /// <summary>
    /// Drives a linear sequence of step pages over one shared model; SelectedIndex tracks which
    /// page in Pages the user is on.
    /// </summary>
    public abstract class AsyncWizard<T> : IWizard where T : IWizardModel
    {

        #region Abstract Members
        protected abstract T Model { get; }
        protected abstract string Title { get; }
        protected abstract Task<List<IWizardPage>> RegisterPagesAsync();
        #endregion

        public AsyncWizard(INavigation navigation)
        {
            StartNavigation = navigation;
        }

        public async Task BuildWizardAsync()
        {
            // Build our pages
            var pages = new List<Page>();

            var idx = 0;
            var steps = await RegisterPagesAsync();
            foreach (var p in steps)
            {
                // Each page gets a reference back to this wizard before anything else, since its
                // buttons call through Wizard.
                p.Wizard = this;
                //Verify first page only
                if (idx == 0 && p is StepPageBase)
                {
                    var currentP = (StepPageBase)p;
                    currentP.EnableBackButtonOverride = false;
                }

                // Every registered page is cast to Page, so a page type that is not a Page throws
                // here.
                var bindingpage = (Page)p;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    bindingpage.Title = GaltaNia.Resources.Global.Details;
                    NavigationPage.SetBackButtonTitle(bindingpage, string.Empty);
                }

                // Set the binding context
                if (bindingpage.BindingContext == null)
                    bindingpage.BindingContext = Model;

                pages.Add(bindingpage);
                idx = idx + 1;

                //Verify last page
                if (steps.Count == idx && p is StepPageBase)
                {
                    var currentP = (StepPageBase)p;
                    currentP.EnableBackButtonOverride = false;
                }
            }

            // Replace the existing pages with our newly minted pages
            Pages = pages.ToArray();
        }

        #region Properties
        protected Page[] Pages { get; private set; }
        protected INavigation StartNavigation { get; set; }
        protected int SelectedIndex { get; private set; } = 0;
        bool _OpenedAsPopup;
        #endregion

        #region Methods
        public async Task Cancel(Page page)
        {
            var cancel = await page.DisplayAlert(Global.Cancel, Global.AreYouSureYouWantToCancel, Global.Yes, Global.No);

            if (cancel)
            {
                try
                {
                    await CloseAsync();
                }
                catch (Exception ex)
                {
                    await page.DisplayAlert(Global.Info, ex.Message, Global.Ok);
                }
            }
        }

        public async Task FinishAsync(Page page)
        {
            await CloseAsync();
        }

        /// <summary>
        /// Closes the wizard the way it was opened: a popup pops its modal; pages pushed on the
        /// caller's stack are all removed, back to the page the wizard was opened from.
        /// </summary>
        async Task CloseAsync()
        {
            if (_OpenedAsPopup)
            {
                await StartNavigation.PopModalAsync();
                return;
            }
            var stack = StartNavigation.NavigationStack;
            foreach (var p in Pages.Where(p => p != stack.Last() && stack.Contains(p)).ToList())
                StartNavigation.RemovePage(p);
            await StartNavigation.PopAsync();
        }

        public void Launch(bool openAsPopup)
        {
            _OpenedAsPopup = openAsPopup;
            if (openAsPopup)
            {
                var navigationPage = new NavigationPage((Page)Pages[0]);
                // The push is not awaited, so Launch returns before the page is shown; LaunchAsync
                // awaits the same steps.
                StartNavigation.PushModalAsync(navigationPage);
            }
            else
            {
                StartNavigation.PushAsync(Pages[0]);
            }
        }

        public async Task LaunchAsync(bool openAsPopup)
        {
            // No pages were built (the alert has told why), so there is nothing to show.
            if (Pages.Length == 0)
                return;
            _OpenedAsPopup = openAsPopup;
            if (openAsPopup)
            {
                var navigationPage = new NavigationPage((Page)Pages[0]);
                await StartNavigation.PushModalAsync(navigationPage);
            }
            else
            {
                await StartNavigation.PushAsync(Pages[0]);
            }
        }

        public async Task NextAsync(Page currentPage)
        {
            await SkipToNextPage(currentPage, 1, false);
        }

        public async Task SkipToNextPage(Page currentPage, int next, bool isSkip)
        {
            // Progress reaches 1 only when SelectedIndex equals Pages.Length, so the finish branch
            // runs one step after the last page is shown; with four pages, index 4 gives 4/4.
            if (GetCurrentProgress() == 1)
            {
                await FinishAsync(currentPage);
                return;
            }

            // Counted from the page the user is on, so a back over a skipped step does not throw
            // the count off. Nothing bounds the new index here, so a jump of next past the end of
            // Pages throws rather than finishing.
            SelectedIndex = Array.IndexOf(Pages, currentPage) + next;
            var page = Pages[SelectedIndex];
            await currentPage.Navigation.PushAsync(page);
        }

        public void AddNewAddress(Page currentPage)
        {
            var addAddressPage = new AddAddressPage();
            addAddressPage._Page = currentPage;
            // When adding address succeeds, we need to refresh the
            // address list in the SelectAddressPage so the new address
            // gets added to the list. The HandleAddressAddedSucceeded
            // takes care of this.
            addAddressPage.AddressAdded += (currentPage as SelectAddressPage).HandleAddressAddedSucceeded;
            addAddressPage.BindingContext = Model;
            currentPage.Navigation.PushAsync(addAddressPage);
        }

        private double GetCurrentProgress()
        {
            // Both operands are converted so the division is not integer division; with 2 of 5
            // pages this gives 0.4 rather than 0.
            return Convert.ToDouble(SelectedIndex) / Convert.ToDouble(Pages.Length);
        }

        public void Back(Page page)
        {
            if (SelectedIndex > 0)
                SelectedIndex--;
        }

        public void BackSkip(Page page)
        {
            // Steps back two pages whenever the index is above zero, so from index 1 it goes to
            // -1.
            if (SelectedIndex > 0)
                SelectedIndex = SelectedIndex - 2;
        }

        public void BackSkip(Page page, int index)
        {
            // Only the current index is checked, so the result can go below zero when index
            // exceeds SelectedIndex.
            if (SelectedIndex > 0)
                SelectedIndex = SelectedIndex - index;
        }

        #endregion

    }
}
