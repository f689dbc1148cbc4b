namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// Enumeration defining the cache type opening mode wanted by a ViewModel. 
    /// </summary>
    public enum CacheStrategy
    {
        /// <summary>
        /// Use cached data if a non expired version is already available.
        /// </summary>
        Use,

        /// <summary>
        /// Force web service call to load data, and clear the cache at any cost.
        /// </summary>
        ForceReload,
    }
}
