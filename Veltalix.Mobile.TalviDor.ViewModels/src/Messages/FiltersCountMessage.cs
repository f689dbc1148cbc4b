namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    /// <summary>
    /// FiltersCountMessage
    /// Description : Output Message which retrieve count of filters
    /// Called from : FilterViewModel (SelectFilter)
    /// Called to (Page) : HomeViewModel (FilterLoadMessage)
    /// Business rules : Display badge filter count in HomeViewModel
    /// Dependencies : N/A
    /// </summary>
    public class FiltersCountMessage
    {
        /// <summary>
        /// Carries the selected filter count. The receiver shows it as a badge.
        /// </summary>
        public FiltersCountMessage(int filtersCount)
        {
            Count = filtersCount;
        }

        public int Count { get; }

        public override string ToString()
        {
            return $"Nombre de filtres : {Count}";
        }
    }
}
