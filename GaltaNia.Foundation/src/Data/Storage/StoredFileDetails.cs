/*
 * Describes one stored blob: its name, its own copy of the blob's metadata, and its size in bytes,
 * with the blob's long Length narrowed to int.
 */
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Blob;

namespace GaltaNia.Data.Storage
{
    public class StoredFileDetails
    {
        public StoredFileDetails()
        {
            MetaData = new Dictionary<string, string>();
        }

        public StoredFileDetails(CloudBlockBlob blob) : this()
        {
            FileName = blob.Name;
            foreach (var item in blob.Metadata)
            {
                MetaData[item.Key] = item.Value;
            }
            Size = (int)blob.Properties.Length;
        }

        public string FileName { get; set; }

        public Dictionary<string, string> MetaData { get; set; }

        public int Size { get; set; }
    }
}
