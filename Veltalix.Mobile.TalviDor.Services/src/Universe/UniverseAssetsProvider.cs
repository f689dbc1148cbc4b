/*
 * Maps a universe selection to one of the predefined UniverseAssets instances. Of the three
 * lookups, one ignores its argument, one matches on the upper-cased display name of a
 * BeUniverseType and one switches on a WalletProductCode. The last two send several codes to the
 * same assets and fall back to Ctr for anything unmatched.
 */
using System;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Universe.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;

namespace Veltalix.Mobile.TalviDor.Services.Universe
{
    /// <summary>
    /// Generates universe assets.
    /// </summary>
    /// <seealso cref="Veltalix.Mobile.TalviDor.Services.Interfaces.Universe.IUniverseAssetsProvider" />
    public class UniverseAssetsProvider : IUniverseAssetsProvider
    {
        /// <summary>
        /// Gets the universe assets.
        /// </summary>
        /// <param name="universeType">Type of the universe.</param>
        /// <returns></returns>
        public UniverseAssets GetUniverseAssets(UniverseType universeType)
        {
            // The universeType argument is not read, so every UniverseType yields the Ctr assets.
            return UniverseAssets.Ctr;
        }

        public UniverseAssets OLDGetBeUniverseAssets(BeUniverseType universeType)
        {
            // Upper-casing makes the match case-insensitive: a display name of "tcl" becomes "TCL"
            // and returns Cve, and a name with no case here returns Ctr.
            switch (universeType.DisplayName.ToUpper())
            {
                case "CTR":
                    return UniverseAssets.Ctr;
                case "ECE":
                    return UniverseAssets.Ece;
                case "TCE":
                    return UniverseAssets.Tce;
                case "SCE":
                    return UniverseAssets.Sce;
                case "CVE":
                    return UniverseAssets.Cve;
                case "TRL":
                    return UniverseAssets.Cve;
                case "TCL":
                    return UniverseAssets.Cve;
                default:
                    return UniverseAssets.Ctr;
            }
        }

        public UniverseAssets GetBeUniverseAssets(WalletProductCode productCode)
        {
            switch (productCode)
            {
                // The TRE code maps to Ctr assets, while CVE, TRL and TCL share Cve below.
                case WalletProductCode.TRE:
                    return UniverseAssets.Ctr;
                case WalletProductCode.ECE:
                    return UniverseAssets.Ece;
                case WalletProductCode.TCE:
                    return UniverseAssets.Tce;
                case WalletProductCode.SCE:
                    return UniverseAssets.Sce;
                case WalletProductCode.CVE:
                case WalletProductCode.TRL:
                case WalletProductCode.TCL:
                    return UniverseAssets.Cve;
                default:
                    return UniverseAssets.Ctr;
            }
        }
    }
}
