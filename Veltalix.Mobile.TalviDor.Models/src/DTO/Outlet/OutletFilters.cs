using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Outlet
{
    /// <summary>
    /// An outlet type of the filters: its label, the category refs it stands for and its pictures.
    /// </summary>
    public class OutletCategory
    {
        public string Label { get; set; }

        public List<string> Refs { get; set; } = new List<string>();

        public List<Medias> Medias { get; set; } = new List<Medias>();
    }

    /// <summary>
    /// A speciality (cuisine) of the filters: its label and the refs it stands for.
    /// </summary>
    public class OutletCuisine
    {
        public string Label { get; set; }

        public List<string> Refs { get; set; } = new List<string>();
    }
}
