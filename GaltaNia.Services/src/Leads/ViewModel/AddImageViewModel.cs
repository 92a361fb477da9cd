/*
 * Payload for adding an image, tied to a lead and an order by id, with a path and a name;
 * LeadService.AddImage sends it.
 */
using System;

namespace GaltaNia.Leads.ViewModel
{
    public class AddImageViewModel
    {
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }
        public string  ImagePath { get; set; }
        public string Name { get; set; }
    }
}
