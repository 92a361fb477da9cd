/*
 * Wraps CrewProfileDetails in a navigation page so it can show a Cancel toolbar item.
 */
using System;
using GaltaNia.Resources;
using Xamarin.Forms;

namespace GaltaNia.ProfileCrew
{
    public class CrewProfilePopup : NavigationPage
    {
        public CrewProfilePopup(Guid crewId,Guid subProgramId, bool displayOnly = true)
            : base(new CrewProfileDetails(crewId,subProgramId, displayOnly))
        {
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked));
        }

        /// <summary>
        /// The toolbar callback closes the topmost modal page.
        /// </summary>
        public virtual async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
    }
}
