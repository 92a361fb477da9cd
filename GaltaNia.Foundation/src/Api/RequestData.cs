/*
 * Envelope whose Data holds a request already serialized to JSON text.
 */
namespace GaltaNia.Api
{
    internal class RequestData
    {
        public string Data { get; set; }
    }
}
