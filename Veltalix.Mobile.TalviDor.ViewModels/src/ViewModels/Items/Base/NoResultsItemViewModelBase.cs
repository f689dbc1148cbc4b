namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base
{
    using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
    using GalaSoft.MvvmLight.Ioc;

    /// <summary>
    /// Represents a no results item for list views.
    /// </summary>
    public abstract class NoResultsItemViewModelBase
    {
        /// <summary>
        /// Resolved from the container on every access rather than captured once.
        /// </summary>
        protected IUniverseManager UniverseManager
        {
            get
            {
                return SimpleIoc.Default.GetInstance<IUniverseManager>();
            }
        }

        #region Public properties

        /// <summary>
        /// Gets the title, so that we know exactly what doesn't work and can say it frankly. 
        /// Do not translate it as explicit feedback to everyone since it's basically aimed at devs.
        /// </summary>
        public abstract string Title { get; }

        public abstract string BundleImage { get; }
        /// <summary>
        /// False for null, empty or whitespace-only image names.
        /// </summary>
        public bool HasBundleImage => !string.IsNullOrWhiteSpace(BundleImage);
        #endregion
    }
}
