/*
 * Stores, reads, lists and deletes Azure blob storage files behind IStorage. Every public method
 * first resolves its container through GetContainerAsync, which creates it if missing and opens it
 * for anonymous blob reads. Container and blob names are lower-cased so saves and lookups agree.
 * Reads return in-memory copies, and SaveAsync uploads first, then applies optional metadata and
 * content type.
 */
using System.IO;
using System.Threading.Tasks;
using GaltaNia;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Collections.Generic;
using System;
using Microsoft.WindowsAzure.Storage.RetryPolicies;

namespace GaltaNia.Data.Storage
{
    public class BlobStorage : IStorage
    {
        /// <summary>
        /// Builds a new client from the configured connection string on each call, with a 15-second
        /// server timeout and a linear retry of up to 2 attempts spaced 10 seconds apart.
        /// </summary>
        private async Task<CloudBlobContainer> GetContainerAsync(string name, bool isPublic = false)
        {
            var storageAccount = CloudStorageAccount.Parse(GaltaNia.AppSettings.StorageConnection);
            var client = storageAccount.CreateCloudBlobClient();
            client.DefaultRequestOptions.ServerTimeout = TimeSpan.FromSeconds(15);
            client.DefaultRequestOptions.RetryPolicy = new LinearRetry(TimeSpan.FromSeconds(10), 2);
            var container = client.GetContainerReference(name);
            await container.CreateIfNotExistsAsync();
            // Public access level Blob allows anonymous reads of single blobs but not listing of
            // the container.
            if (isPublic)
                await container.SetPermissionsAsync(new BlobContainerPermissions { PublicAccess = BlobContainerPublicAccessType.Blob });
            return container;
        }

        public async Task<bool> DeleteAsync(string container, string name)
        {
            name = name.ToLowerInvariant();
            var containerRef = await GetContainerAsync(container.ToLowerInvariant(), true);
            var blob = containerRef.GetBlockBlobReference(name);

            // Returns true whether or not the blob existed.
            await blob.DeleteIfExistsAsync();
            return true;
        }

        public async Task<Stream> GetAsync(string container, string name)
        {
            name = name.ToLowerInvariant();
            var containerRef = await GetContainerAsync(container.ToLowerInvariant(), true);
            var blob = containerRef.GetBlockBlobReference(name);
            var exists = await blob.ExistsAsync();
            // A missing blob yields null rather than an empty stream.
            if (!exists) return null;
            var memoryStream = new MemoryStream();
            await blob.DownloadToStreamAsync(memoryStream);
            // Rewound so the caller reads from the first byte.
            memoryStream.Position = 0;
            return memoryStream;
        }

        public async Task<string> GetStorageUriAsync(string containerName)
        {
            var storageContainer = await GetContainerAsync(containerName.ToLowerInvariant(), true);
            if (!await storageContainer.ExistsAsync())
                return null;
            // set primary uri
            return storageContainer.StorageUri.PrimaryUri.ToString() ?? storageContainer.Uri.ToString();
        }

        public async Task<List<StoredFileDetails>> GetImagesAsync(string container)
        {
            var result = new List<StoredFileDetails>();
            var containerRef = await GetContainerAsync(container.ToLowerInvariant(), true);
            // A fresh token starts at the beginning, and only the first segment returned is read;
            // the next token is not followed.
            var token = new BlobContinuationToken();
            var allBlobs = await containerRef.ListBlobsSegmentedAsync(token);
            // Each listed item is cast to CloudBlockBlob, and an item is left out if ExistsAsync
            // reports it gone.
            foreach (CloudBlockBlob item in allBlobs.Results)
            {
                var exists = await item.ExistsAsync();
                if (!exists)
                    continue;
                var details = new StoredFileDetails(item);
                result.Add(details);
            }
            return result;
        }


        public async Task<bool> SaveAsync(string container, string name, Stream stream, IDictionary<string, string> metaData = null, string fileType = null)
        {
            var result = false;
            name = name.ToLowerInvariant();
            CloudBlobContainer containerRef = await GetContainerAsync(container.ToLowerInvariant(), true);


            CloudBlockBlob blob = containerRef.GetBlockBlobReference(name);

            OperationContext operationContext = new OperationContext();
            // The flag, which is the method's return value, turns true once the operation context
            // reports a completed request during the upload.
            operationContext.RequestCompleted += (sender, args) =>
            {
                result = true;
            };

            await blob.UploadFromStreamAsync(stream, new AccessCondition(), new BlobRequestOptions
            {
                ServerTimeout = TimeSpan.FromSeconds(30),
                MaximumExecutionTime = TimeSpan.FromSeconds(30),
            }, operationContext);


            // Metadata and content type are written after the upload, each with its own call
            // against the blob the upload created.
            if (metaData != null)
            {
                foreach (var item in metaData)
                    blob.Metadata[item.Key] = item.Value;
                await blob.SetMetadataAsync();
            }
            if (!string.IsNullOrWhiteSpace(fileType))
            {
                blob.Properties.ContentType = fileType;
                await blob.SetPropertiesAsync();
            }
            return result;
        }
    }
}
