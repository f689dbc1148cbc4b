/*
 * Plain holder for one category filter entry; the constructor takes the ref first, then the label,
 * then the image, unlike the property order.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter
{
    public class CategoriesFilterItemViewModel
    {
        public string Category { get; private set; }
        public string Image { get; private set; }
        public string CatRef { get; private set; }

        public CategoriesFilterItemViewModel(string catref, string category, string image)
        {
            Category = category;
            Image = image;
            CatRef = catref;
        }

    }
}
