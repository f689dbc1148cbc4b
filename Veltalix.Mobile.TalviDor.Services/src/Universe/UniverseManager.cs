/*
 * Keeps the current universe selection and caches its assets from IUniverseAssetsProvider in
 * CurrentAssets. GetCurrentAssets loads lazily for Universe, and ReInit clears the cache so the
 * next call reloads. Each switch method replaces the cache and broadcasts the new value through
 * the MvvmLight default Messenger. SwitchUniverse and BeSwitchUniverse share one CurrentAssets
 * slot, which holds whatever the latest load produced.
 */
using System;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Universe.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using GalaSoft.MvvmLight.Messaging;

namespace Veltalix.Mobile.TalviDor.Services.Universe
{
    public class UniverseManager : IUniverseManager
    {
        private readonly IUniverseAssetsProvider _universeAssetsProvider;
        public UniverseType Universe { get; private set; }
        public BeUniverseType BeUniverse { get; private set; }
        public UniverseAssets CurrentAssets { get; private set; }

        public UniverseManager(IUniverseAssetsProvider universeAssetsProvider)
        {
            _universeAssetsProvider = universeAssetsProvider ?? throw new ArgumentNullException(nameof(universeAssetsProvider));
        }

        public UniverseAssets GetCurrentAssets()
        {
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

            // Choosing the value already set is a no-op while assets are cached, so nothing
            // reloads and no message is sent. After ReInit, the same value loads and broadcasts
            // again.
            if (universeType == Universe && CurrentAssets != null)
            {
                return;
            }

            Universe = universeType;
            CurrentAssets = _universeAssetsProvider.GetUniverseAssets(universeType);

            // Subscribers to GenericMessage<UniverseType> on Messenger.Default receive the new
            // value after the assets are already in place.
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
