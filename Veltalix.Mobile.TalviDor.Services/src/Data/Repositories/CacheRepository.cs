using System;
using Couchbase.Lite;
using Veltalix.Mobile.TalviDor.Models.DTO.Couchbase;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System.Runtime.CompilerServices;

namespace Veltalix.Mobile.TalviDor.Services.Data.Repositories
{
    /// <summary>
    /// Class that handles the cache operations using Couchbase database.
    /// </summary>
    public class CacheRepository
    {
        private readonly ICustomJsonSerializer customJsonSerializer;

        public CacheRepository(ICustomJsonSerializer customJsonSerializer)
        {
            this.customJsonSerializer = customJsonSerializer;
        }

        public static string StaticAppDbName => "TalviDorCacheDb";

        public string AppDbName => StaticAppDbName;

        /// <summary>
        /// Check if key exists.
        /// </summary>
        /// <param name="cacheKey">Cache database Entry key</param>
        public static bool KeyExists(string cacheKey)
        {
            // Each operation opens the database and closes it when done, so no connection is held
            // between calls.
            using var db = new Database(StaticAppDbName);

            return db.GetDocument(cacheKey) != null;
        }

        /// <summary>
        /// Deletes the cached Document by given id.
        /// </summary>
        /// <param name="cacheKey">Cache database Entry key</param>
        /// <returns>Returns true if the deletion succeeds, otherwise false</returns>
        public bool Delete(string cacheKey)
        {
            using var db = new Database(AppDbName);

            // Returns false for a missing document and also for a delete that throws.
            if (db.GetDocument(cacheKey) != null)
            {
                try
                {
                    db.Delete(db.GetDocument(cacheKey));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        public void DeleteDatabase()
        {
            using var db = new Database(AppDbName);

            db.Delete();
        }

        /// <summary>
        /// Saves the given object to database.
        /// </summary>
        /// <param name="data">Data to be saved</param>
        /// <param name="dbDocumentId">Document Id</param>
        public void SaveObject<T>(T data, string dbDocumentId, DateTime? expiryDateTime = null)
        {
            using var db = new Database(AppDbName);

            InternalSave(db, data, dbDocumentId);

            if (expiryDateTime.HasValue)
            {
                // Expiry is set after the save, because Couchbase needs an existing document
                // before it can set an expiration on it.
                db.SetDocumentExpiration(dbDocumentId, expiryDateTime);
            }
        }


        public bool TryGetObjectFromCache<T>(string documentIdFromParameters, out T outputObject, out string objectDocumentId, [CallerMemberName] string callerMemberName = "") where T : class
        {
            outputObject = default;
            objectDocumentId = string.Empty;

            if (string.IsNullOrEmpty(documentIdFromParameters))
            {
                return false;
            }

            // string.GetHashCode can differ between process runs on .NET Core, so a key's document
            // id may change after a restart and earlier entries may be missed. Different keys can
            // also collide.
            var documentIdHash = $"{documentIdFromParameters.GetHashCode():X}";

            // The id includes the calling member's name, so the same parameters cached from
            // different methods do not collide, and a save must use the id returned here.
            objectDocumentId = $"object:{callerMemberName}:{documentIdHash}";

            using var db = new Database(AppDbName);
            var cachedDocument = db.GetDocument(objectDocumentId);
            if (cachedDocument != null)
            {
                try
                {
                    var documentExpiration = db.GetDocumentExpiration(objectDocumentId);

                    // An expired document may still exist until Couchbase purges it, so expiry is
                    // also checked here.
                    if (documentExpiration.HasValue && documentExpiration < DateTime.UtcNow)
                    {
                        return false;
                    }
                }
                catch (CouchbaseLiteException ex)
                {
                    return false;
                }

                var dbSavedData = cachedDocument.ToObject<CouchbaseJsonStringWrapper>();

                outputObject = customJsonSerializer.Deserialize<T>(dbSavedData.JsonString);

                return true;
            }
            return false;
        }

        /// <typeparam name="T">Generic type, that should have Json property attribute instead w default property name with underscores</typeparam>
        private void InternalSave<T>(Database db, T data, string dbDocumentId)
        {
            // have to serialize to a string since couchbase cannot process deeply nested json objects
            // see http://blog.couchbase.com/2016/june/new-to-couchbase-4.5-sub-document-api
            var wrapper = new CouchbaseJsonStringWrapper();
            wrapper.JsonString = customJsonSerializer.Serialize(data);

            // The whole object is stored as one JSON string property instead of as nested fields.
            using var doc = wrapper.ToMutableDocument(dbDocumentId);
            db.Save(doc);
        }
    }
}
