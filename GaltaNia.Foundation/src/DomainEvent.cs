/*
 * Event-name constants used as message keys. A constant's name can change freely, but its value
 * must match exactly wherever the event is sent and received.
 */
namespace GaltaNia
{
    /// <summary>
    /// Provides wrapper class for all events
    /// </summary>
    public static class DomainEvent
    {
        // Common
        public const string LanguageChanged = "event.system.languagechanged";

        // Notification
        public const string NotificationOpened = "events.system.notificationopened";
        public const string NotificationReceived = "events.system.notificationreceived";

        //customers
        public const string Unblocked = "events.customer.unblocked";
        /// <summary>
        /// The lowercase name is kept as it stands; its value follows the customer event prefix.
        /// </summary>
        public const string blocked = "events.customer.blocked";

        // Lead
        public const string LeadApproved = "events.lead.approved";
        public const string EstimateReceived = "events.lead.estimatereceived";

        // Jobs
        public const string JobIsDone = "events.job.done";
        public const string JobIsAccepted = "events.job.accept";
        /// <summary>
        /// The value says only cancel; ByPro appears only in the constant's name.
        /// </summary>
        public const string JobIsCanceledByPro = "events.job.cancel";

        // Project
        public const string ProjectIsAdded = "events.project.isadded";

        // Note
        public const string NoteIsAddedByProOnLead = "events.note.proaddedlead";
        public const string NoteIsAddedByProOnOrder = "events.note.proaddedorder";

        /// <summary>
        /// Sits outside the groups above but uses the lead event prefix.
        /// </summary>
        public const string InvitationRejectedByPro = "events.lead.rejectedbypro";
    }
}
