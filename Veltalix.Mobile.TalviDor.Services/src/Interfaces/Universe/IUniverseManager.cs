/*
 * Holds the current universe and its assets, with calls to switch by UniverseType or
 * BeUniverseType, read the current assets and reinitialise.
 */
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Universe.Base;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Universe
{
    public interface IUniverseManager
    {
        UniverseAssets CurrentAssets { get; }

        UniverseType Universe { get; }

        UniverseAssets GetCurrentAssets();

        void SwitchUniverse(UniverseType universeType);

        void BeSwitchUniverse(BeUniverseType universeType);

        void ReInit();
    }
}
