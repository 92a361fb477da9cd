/*
 * Request for the RemoveImage command; it names the image by id and LeadService.RemoveImage sends
 * it.
 */
using GaltaNia.Api;
using System;

namespace GaltaNia.Leads
{
    public class RemoveImageRequest : RestRequest
    {
        public override string Resource => "api/command/RemoveImage";
        public Guid ImageId { get; set; }
    }
}
