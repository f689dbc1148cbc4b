namespace Veltalix.Mobile.TalviDor.Localization.Interfaces
{
    /// <summary>
    /// Applies the language the user chose to the app's texts and formats.
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// Takes a culture name such as "fr-BE" or "nl-BE".
        /// </summary>
        void SetAppCultureInfoManually(string language);
    }
}
