/*
 * Display row for a message thread, holding the order it belongs to, sender name and picture,
 * message text, and raw and display dates; OrderService.GetMessagesByOrder returns a list of
 * these.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Notes
{
    public class MessageCellModel
    {
        public Guid OrderId { get; set; }
        public string Picture { get; set; }
        public ImageSource PictureSource { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
        public string DisplayDate { get; set; }
        public string OrderNo { get; set; }

        public string Type { get; set; }
    }
}
