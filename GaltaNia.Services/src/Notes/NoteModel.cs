/*
 * Note on an order, as returned by OrderService.GetCustomerOrderNotes. It holds the author's name
 * and id, a picture as both text and ImageSource, the message text and type, and raw and display
 * dates.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Notes
{
    public class NoteModel
    {
        public Guid NoteId { get; set; }
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public string DisplayDate { get; set; }
        public string Message { get; set; }
        public string NoteType { get; set; }
        
        public ImageSource ProfileImage { get; set; }
        public string ProImage { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// True when the customer wrote the note.
        /// </summary>
        public bool FromLead { get; set; }
    }
}
