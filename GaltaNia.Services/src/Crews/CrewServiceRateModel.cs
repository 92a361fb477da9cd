using System;

namespace GaltaNia.Crews
{
    /// <summary>
    /// A crew's rate for one service, matched to the order's services by ServiceId.
    /// </summary>
    public class CrewServiceRateModel
    {
        public Guid ServiceId { get; set; }
        public double Rate { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
    }
}
