/*
 * Two constant key names under which a storage IV and a storage key are kept.
 */
namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    public static class SecureStorageKeys
    {
        public const string StorageIV = "STORAGE_IV";
        public const string StorageKey = "STORAGE_KEY";
    }
}
