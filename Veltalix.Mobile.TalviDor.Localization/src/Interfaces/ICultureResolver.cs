namespace Veltalix.Mobile.TalviDor.Localization.Interfaces
{
    #region Usings

    #endregion

    /// <summary>
    /// Implementations supply the raw culture and locale strings the helpers split.
    /// </summary>
    public interface ICultureResolver
    {
        /// <summary>
        /// Gets the culture.
        /// </summary>
        string GetCulture();

        /// <summary>
        /// Gets the locale.
        /// </summary>
        string GetLocale();
    }
}
