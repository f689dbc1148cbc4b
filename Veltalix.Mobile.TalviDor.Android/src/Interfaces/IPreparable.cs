namespace Veltalix.Mobile.TalviDor.Android.Interfaces
{
    /// <summary>
    /// A step that redraws its state when it is shown again.
    /// </summary>
    public interface IPreparable
    {
        void Prepare();
    }
}
