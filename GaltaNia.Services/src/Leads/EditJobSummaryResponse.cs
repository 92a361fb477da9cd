/*
 * Holds only a Result flag for a job summary edit.
 */
namespace GaltaNia.Leads
{
    public class EditJobSummaryResponse
    {
        public bool Result { get; set; }
    }
}
