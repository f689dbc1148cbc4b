/*
 * Wraps raw JSON text in an object with one string property.
 */
namespace Veltalix.Mobile.TalviDor.Models.DTO.Couchbase
{
    public class CouchbaseJsonStringWrapper
    {
        public string JsonString { get; set; }
    }
}
