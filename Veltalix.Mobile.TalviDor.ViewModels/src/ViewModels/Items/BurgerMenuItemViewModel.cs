using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items
{
    /// <summary>
    /// A row of the burger menu: its icon (a drawable name), its title and what it does.
    /// </summary>
    public class BurgerMenuItemViewModel
    {
        public string IconName { get; set; }

        public string Title { get; set; }

        public BurgerMenuType Type { get; set; }
    }
}
