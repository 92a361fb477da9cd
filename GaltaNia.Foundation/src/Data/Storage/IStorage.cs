/*
 * File store addressed by container plus name: streams are saved, read or deleted that way, and
 * images are listed per container. SaveAsync takes optional metadata and a file type, both
 * defaulting to null.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace GaltaNia.Data.Storage
{
    public interface IStorage
    {
        Task<bool> DeleteAsync(string container, string name);

        Task<System.IO.Stream> GetAsync(string container, string name);

        Task<string> GetStorageUriAsync(string containerName);

        Task<List<StoredFileDetails>> GetImagesAsync(string container);

        Task<bool> SaveAsync(string container, string name, System.IO.Stream stream, IDictionary<string, string> metaData = null, string fileType = null);
    }
}
