/*
 * A location fix tied to a lead or an order; every field is nullable, so any of them may be
 * absent.
 */
using System;

namespace GaltaNia
{
    public class MarkLocationModel
    {
        public Guid? LeadId { get; set; }
        public Guid? OrderId { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Accuracy { get; set; }
    }
}
