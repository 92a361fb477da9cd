/*
 * Contract for sending typed REST requests and uploading files or a zipped database to the server.
 */
using System.IO;
using System.Threading.Tasks;

namespace GaltaNia.Api
{
    public interface IApiService
    {
        Task<T> ExecuteAsync<T>(RestRequest request);

        Task<bool> UploadAsync(string fileName, Stream stream);

        Task<bool> UploadDbAsync(Stream dbZipStream);
    }
}
