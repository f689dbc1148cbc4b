namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items
{
    /// <summary>
    /// A product of a category page: its name and its image (a drawable name).
    /// </summary>
    public class CategoryContentProductItemViewModel
    {
        public CategoryContentProductItemViewModel(string category, string image)
        {
            Category = category;
            Image = image;
        }

        public string Category { get; }

        public string Image { get; }
    }
}
