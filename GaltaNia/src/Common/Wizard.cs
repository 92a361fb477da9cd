/*
 * Runs a multi-page wizard over one shared model of type T. The constructors ask the subclass for
 * its pages, link each page back to the wizard, bind it to the model and turn off the back-button
 * override on the first and last steps. Launch or LaunchAsync pushes the first page, wrapped in a
 * modal NavigationPage by default. NextAsync and SkipToNextPage move SelectedIndex forward and
 * push the chosen page with its progress, while Back and BackSkip only lower the index. Cancel and
 * FinishAsync close the modal.
 */
using GaltaNia.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public abstract class Wizard<T> : IWizard where T : IWizardModel
    {
        protected Page[] Pages { get; private set; }
        protected INavigation StartNavigation { get; set; }
        protected abstract T Model { get; }
        protected abstract string Title { get; }

        /// <summary>
        /// Index into Pages of the current step. Forward moves push a page, but Back and BackSkip
        /// only lower this value and pop no page.
        /// </summary>
        protected int SelectedIndex { get; private set; }

        public Wizard(INavigation navigation)
        {
            StartNavigation = navigation;
            var list = new List<Page>();
            int i = 0;
            // RegisterPages and the Model property are called from this base constructor, so they
            // run before any derived constructor body and must not depend on state that body sets.
            var pages = RegisterPages().ToArray();
            foreach (var page in pages)
            {
                page.Wizard = this;
                // The first page and, further down, the last page get EnableBackButtonOverride =
                // false; in a one-page wizard the same page gets both.
                if (i == 0 && page is StepPageBase)
                {
                    (page as StepPageBase).EnableBackButtonOverride = false;
                }
                // Every registered page must derive from Page, or this cast throws
                // InvalidCastException.
                var p = (Page)page;
                p.BindingContext = Model;
                list.Add(p);
                ++i;
                if (pages.Length == i && page is StepPageBase)
                {
                    (page as StepPageBase).EnableBackButtonOverride = false;
                }
                
                
            }
            Pages = list.ToArray();
        }
        public Wizard(INavigation navigation,T Model)
        {
            StartNavigation = navigation;
            var list = new List<Page>();
            int i = 0;
            var pages = RegisterPages().ToArray();
            foreach (var page in pages)
            {
                page.Wizard = this;
                if (i == 0 && page is StepPageBase)
                {
                    (page as StepPageBase).EnableBackButtonOverride = false;
                }
                var p = (Page)page;
                // Here the Model parameter is bound, not the Model property; SkipToNextPage later
                // rebinds each page it pushes to the property.
                p.BindingContext = Model;
                list.Add(p);
                ++i;
                if (pages.Length == i && page is StepPageBase)
                {
                    (page as StepPageBase).EnableBackButtonOverride = false;
                }
            }
            Pages = list.ToArray();
        }
        protected abstract IEnumerable<IWizardPage> RegisterPages();

        public async Task Cancel(Page page)
        {
            try
            {
                // The user must confirm, and answering No changes nothing. The modal is popped
                // through the given page's navigation, and any failure is logged rather than
                // thrown.
                bool confirmed = await page.DisplayAlert(GaltaNia.Resources.Global.WouldYouLikeToCancel, GaltaNia.Resources.Global.YouWillLossAllInformationsUponCanceling, GaltaNia.Resources.Global.Yes, GaltaNia.Resources.Global.No);
                if (confirmed)
                {
                    await page.Navigation.PopModalAsync();
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(nameof(Cancel),ex);
            }
        }
        public async Task FinishAsync(Page page)
        {
            try
            {
                // Pops through the navigation the wizard was started from, not through the current
                // page's navigation.
                await StartNavigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                Logger.LogException("Save Lead", ex);
            }
        }

        public void Launch(bool openAsPopup = true)
        {
            if (openAsPopup)
            {
                // Wrapping the first page in a NavigationPage gives the later steps a stack to
                // push onto through currentPage.Navigation. Launch neither awaits the push nor
                // sets a title; LaunchAsync does both.
                var navigationPage = new NavigationPage(Pages[0]);
                StartNavigation.PushModalAsync(navigationPage);
            }
            else
            {
                StartNavigation.PushAsync(Pages[0]);
            }
        }
        public async Task LaunchAsync(bool openAsPopup = true)
        {
            if (openAsPopup)
            {
                var navigationPage = new NavigationPage(Pages[0]);
                navigationPage.Title = this.Title;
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
            // Nothing happens on the last page. The size of the jump depends on next: 2 moves one
            // page (two with isSkip), 3 moves two (four with isSkip), and any other value moves
            // one. Example: with 6 pages at index 1, next 3 with isSkip goes to index 5.
            if (SelectedIndex + 1 < Pages.Length)
            {
                //When the add another property is selected from che confrimation page
                if (next == 2)
                {
                    SelectedIndex += 1;

                    //When the finish property is selected from the confirmation page
                    if (isSkip)
                    {
                        SelectedIndex += 1;
                    }
                }
                else if (next == 3)
                {
                    SelectedIndex += 2;
                    if (isSkip)
                    {
                        SelectedIndex += 2;
                    }
                }
                else
                {
                    SelectedIndex += 1;
                }
                var nextPage = Pages[SelectedIndex];
                (nextPage as IWizardPage).SetProgress(GetCurrentProgress());

                nextPage.BindingContext = Model;
                await currentPage.Navigation.PushAsync(nextPage);
            }
        }

        public void AddNewAddress(Page currentPage)
        {
            // Pushed outside Pages, so SelectedIndex is unchanged. currentPage must be a
            // SelectAddressPage, whose handler receives the AddressAdded event; the push is not
            // awaited.
            var nextPage = new AddAddressPage();
            nextPage._Page = currentPage;
            nextPage.AddressAdded += (currentPage as SelectAddressPage).HandleAddressAddedSucceeded;
            nextPage.BindingContext = Model;
            currentPage.Navigation.PushAsync(nextPage);
        }
        private double GetCurrentProgress()
        {
            // Converting to double avoids integer division: index 2 of 5 pages gives 0.4, not 0.
            // The last page gets (n-1)/n, so the value never reaches 1.0.
            return Convert.ToDouble(SelectedIndex) / Convert.ToDouble(Pages.Length);
        }

        public void Back(Page page)
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex = SelectedIndex - 1;
            }
        }

        public void BackSkip(Page page)
        {
            if (SelectedIndex > 0)
            {
                // Steps back two from any index above 0; the overload below steps back by the
                // given count instead.
                SelectedIndex = SelectedIndex - 2;
            }
        }

        public void BackSkip(Page page, int index)
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex = SelectedIndex - index;

            }
        }

    }
}
