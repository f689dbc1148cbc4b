namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using System;
    using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;

    /// <summary>
    /// Message triggered when we want to display Map
    /// </summary>
    public class OpenMapMessage
    {
        public OpenMapMessage(OutletBE outlet)
        {
            // A null outlet throws at construction.
            Partner = outlet ?? throw new ArgumentNullException(nameof(outlet));
        }

        /// <summary>
        /// Gets outlet object
        /// </summary>
        public OutletBE Partner { get; }
    }
}
