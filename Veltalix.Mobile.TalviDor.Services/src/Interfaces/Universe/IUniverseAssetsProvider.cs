/*
 * Resolves UniverseAssets through three synchronous lookups: by universe type, by the older
 * BeUniverseType, or by wallet product code.
 */
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Universe.Base;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Universe
{
    public interface IUniverseAssetsProvider
    {

        UniverseAssets GetUniverseAssets(UniverseType universeType);

        UniverseAssets OLDGetBeUniverseAssets(BeUniverseType universeType);
        UniverseAssets GetBeUniverseAssets(WalletProductCode productCode);
    }
}
