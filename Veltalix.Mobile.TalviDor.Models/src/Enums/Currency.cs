namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// Currency  wanted for the display.
    /// </summary>
    public enum Currency
    {
        /// <summary>
        /// Only euro is defined.
        /// </summary>
        Eur,
    }
}
