namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    /// <summary>
    /// Triggered when user wants to change language in burger menu 
    /// Allows current viewmodel to reload data with selected language
    /// </summary>
    public class ReloadDataWithNewLangMessage
    {
    }
}
