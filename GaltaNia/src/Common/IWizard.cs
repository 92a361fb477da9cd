/*
 * Contract for a multi-page wizard controller: every member takes the page it acts from, and
 * forward, skip, cancel and finish calls are awaitable.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public interface IWizard
    {
        Task NextAsync(Page page);
        void AddNewAddress(Page page);
        Task Cancel(Page page);
        Task FinishAsync(Page page);
        void Back(Page page);

        Task SkipToNextPage(Page currentPage, int next, bool isSkip);

        void BackSkip(Page page);
        void BackSkip(Page page, int index);


    }
}
