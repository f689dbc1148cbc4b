namespace Veltalix.Mobile.TalviDor.Localization.Interfaces
{
    #region Usings

    #endregion

    /// <summary>
    /// Yields the resolver to use on the current platform.
    /// </summary>
    public interface ICultureResolverFactory
    {
        /// <summary>
        /// Gets this instance.
        /// </summary>
        ICultureResolver Get();
    }
}
