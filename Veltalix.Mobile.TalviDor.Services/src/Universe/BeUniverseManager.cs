/*
 * Tracks the selected universe under either of two type families and caches its assets. Both
 * switch methods write the same CurrentAssets cache from the injected provider, then broadcast the
 * new type through the default MvvmLight messenger. Subscribers therefore get the message only
 * after the assets are in place. GetCurrentAssets fills the cache on demand from Universe, and
 * ReInit empties it.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Universe.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;

namespace Veltalix.Mobile.TalviDor.Services.Universe
{
    public class BeUniverseManager : IUniverseManager
    {
        private readonly IUniverseAssetsProvider _universeAssetsProvider;

        public UniverseType Universe { get; private set; }

        public BeUniverseType BeUniverse { get; private set; }

        public UniverseAssets CurrentAssets { get; private set; }

        public BeUniverseManager(IUniverseAssetsProvider universeAssetsProvider)
        {
            _universeAssetsProvider = universeAssetsProvider ?? throw new ArgumentNullException(nameof(universeAssetsProvider));
        }

        public UniverseAssets GetCurrentAssets()
        {
            // Lazy load: the first call after construction or ReInit asks the provider for
            // Universe's assets, and later calls return the cached object until a switch or ReInit
            // replaces it.
            if (CurrentAssets == null)
            {
                CurrentAssets = _universeAssetsProvider.GetUniverseAssets(Universe);
            }

            return CurrentAssets;
        }

        public void ReInit()
        {
            CurrentAssets = null;
        }

        public void SwitchUniverse(UniverseType universeType)
        {
            if (universeType == null)
            {
                throw new ArgumentNullException(nameof(universeType), "Cannot change universe because cards not retrieved.");
            }

            // The shortcut needs both the same type and a filled cache, so after ReInit a switch
            // to the current universe reloads the assets and sends the message again.
            if (universeType == Universe && CurrentAssets != null)
            {
                return;
            }
            Universe = universeType;
            CurrentAssets = _universeAssetsProvider.GetUniverseAssets(universeType);
            Messenger.Default.Send(new GenericMessage<UniverseType>(universeType));
        }

        public void BeSwitchUniverse(BeUniverseType universeType)
        {
            if (universeType == null)
            {
                throw new ArgumentNullException(nameof(universeType), "Cannot change universe because cards not retrieved.");
            }

            if (universeType == BeUniverse && CurrentAssets != null)
            {
                return;
            }
            BeUniverse = universeType;
            CurrentAssets = _universeAssetsProvider.OLDGetBeUniverseAssets(universeType);
            Messenger.Default.Send(new GenericMessage<BeUniverseType>(universeType));
        }
    }
}
