/*
 * Container names passed to IStorage; all are already lower case, matching the lowering
 * BlobStorage applies.
 */
namespace GaltaNia.Data.Storage
{
	public class StorageContainers
	{
		public const string Image = "image";
		public const string CnicImages = "cnicimages-1";
		public const string ProfileImages = "profileimages-1";
		public const string Documents = "documents";
	}
}
