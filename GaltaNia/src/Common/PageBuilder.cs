/*
 * Adds shared toolbar buttons to a given page through chained calls that each return the builder.
 * The close button pops the page's modal stack unless a custom action is given. The language
 * button switches the app between English and Urdu, relabels itself and then runs an optional
 * callback.
 */
using System;
using System.Linq;
using GaltaNia.Resources;
using Xamarin.Auth;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class PageBuilder
    {
        private readonly Page _Page;

        /// <summary>
        /// Set only by AddUrduToolBarItem, so ChangeLanguage can only be reached after that call
        /// has made the button.
        /// </summary>
        private ToolbarItem _LanguageItem;

        public PageBuilder(Page page)
        {
            _Page = page;
        }


        public PageBuilder AddCloseToolBarItem(Action onTap = null)
        {
            _Page.ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", onTap ?? CancelClicked));
            return this;
        }

        public PageBuilder AddUrduToolBarItem(Action languageChanged = null)
        {
            // The label names the language a tap switches to: while English is current it shows
            // the Urdu word.
            _LanguageItem = new ToolbarItem(Language.Current == "English" ? "اردو" : "English", null, () =>
            {
                ChangeLanguage();
                languageChanged?.Invoke();
            });
            _Page.ToolbarItems.Add(_LanguageItem);
            return this;
        }

        /// <summary>
        /// Flips between English and Urdu, relabels the button and stores the choice on the first
        /// saved "galtania" account; with no account the choice is not persisted.
        /// </summary>
        private void ChangeLanguage()
        {
            // The label gets the language being left, which is the one the next tap would switch
            // back to.
            if (Language.Current == "English")
            {
                _LanguageItem.Text = "English";
                Language.SetUrdu();
            }
            else
            {
                _LanguageItem.Text = "اردو";
                Language.SetEnglish();
            }

            var account = AccountStore.Create().FindAccountsForService("galtania").FirstOrDefault();

            if (account != null)
            {
                // Updating an existing key avoids the exception Add would throw on a duplicate
                // key.
                if (account.Properties.ContainsKey("Language"))
                    account.Properties["Language"] = Language.Current;
                else
                    account.Properties.Add("Language", Language.Current);
                AccountStore.Create().Save(account, "galtania");
            }
        }

        private async void CancelClicked()
        {
            await _Page.Navigation.PopModalAsync();
        }
    }
}
