/*
 * Supplies fixed display settings for five parallel groups, each exposing the same set of static
 * properties: a universe type, resource name strings for logo, card, header and footer, a
 * reference code, and lookup tables keyed by product type, color tint and asset kind. Every
 * property is expression-bodied, so each read builds fresh strings, dictionaries and tile objects
 * instead of returning shared state, and callers can modify what they get without affecting later
 * reads. The groups differ only in resource names, reference code and the Full and Main colors,
 * plus a CVE logo that depends on a stored language preference.
 */
using System.Collections.Generic;
using System.Drawing;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Universe.TileAsset;
using Xamarin.Essentials;
using Color = System.Drawing.Color;

namespace Veltalix.Mobile.TalviDor.Models.Universe
{
    /// <summary>
    /// Holds no state of its own and only nests the five groups; nothing here selects between them,
    /// so a caller picks a group by naming it directly.
    /// </summary>
    public static class UniverseData
    {
        /// <summary>
        /// ECE group, the only one whose Full and Main tints are the same RGB value; in the other
        /// four groups Main differs from Full.
        /// </summary>
        public static class ECE
        {
            /// <summary>
            /// Every group in this class returns TicketRestaurant here, so this property alone
            /// cannot tell the groups apart; Ref is the value that differs per group.
            /// </summary>
            public static UniverseType Universe => UniverseType.TicketRestaurant;

            /// <summary>
            /// These are plain name strings returned as-is; nothing in this class checks that a
            /// resource with that name exists.
            /// </summary>
            public static string Logo => "logo_ece";
            public static string Card => "card_ece";
            public static string Ref => "ECE";
            public static string Header => "header_ece";
            public static string Footer => "footer_ece";
            /// <summary>
            /// Only CardRestaurant has an entry, so indexing with any other product type throws
            /// KeyNotFoundException, while TryGetValue avoids that. The tuple items are unnamed, so
            /// callers read them as Item1 and Item2, and all five groups use the same pair.
            /// </summary>
            public static Dictionary<ProductType, (string, string)> Cards => new Dictionary<ProductType, (string, string)>
            {
                { ProductType.CardRestaurant, ("background_TR", "background_card_tr") }
            };
            /// <summary>
            /// Each tint maps to an opaque color built from three 0–255 RGB components by
            /// Color.FromArgb, which sets alpha to 255. SemiFull, Medium, Light and UltraLight hold
            /// identical values in all five groups, so a change meant for every group has to be
            /// repeated in each one.
            /// </summary>
            public static Dictionary<ColorTint, Color> Colors => new Dictionary<ColorTint, Color>
            {
                { ColorTint.Full, Color.FromArgb(178, 207, 66) },
                { ColorTint.SemiFull, Color.FromArgb(83, 205, 221)},
                { ColorTint.Medium, Color.FromArgb(126, 217, 229)},
                { ColorTint.Light, Color.FromArgb(169, 230, 238)},
                { ColorTint.Main, Color.FromArgb(178, 207, 66)},
                { ColorTint.UltraLight, Color.FromArgb(212, 242, 246)}
            };

            /// <summary>
            /// Covers nine asset kinds, and a kind missing here throws KeyNotFoundException on
            /// indexer lookup. The initializer calls Add, so listing the same key twice would throw
            /// ArgumentException on every read of the property, not at startup.
            /// </summary>
            public static Dictionary<UniverseAsset, string> Assets => new Dictionary<UniverseAsset, string>
            {
                { UniverseAsset.DeleteCard, "mise_en_opposition_tr" },
                { UniverseAsset.Solde, "solde" },
                { UniverseAsset.Activating, "activer_carte_tr" },
                { UniverseAsset.NoTransactions, "aucunes_transactions" },
                { UniverseAsset.OnBoardingBackground, "on_boarding_background" },
                { UniverseAsset.OnBoardingStep1, "on_boarding_background_step1" },
                { UniverseAsset.OnBoardingStep2, "on_boarding_background_step2" },
                { UniverseAsset.OnBoardingStep3, "on_boarding_background_step3" },
                { UniverseAsset.OnBoardingStep4, "on_boarding_background_step4" }
            };

            /// <summary>
            /// Tile fields are lambdas, so their text is produced when a caller invokes them rather
            /// than when the tile is built; the strings here are constant, but the delegate shape
            /// lets a value be computed at call time. The dictionary and tile are rebuilt on each
            /// read, so setting a field on a returned tile does not persist.
            /// </summary>
            public static Dictionary<ProductType, HomeTileAsset> HomeTileAssets => new Dictionary<ProductType, HomeTileAsset>
            {
                {
                    ProductType.CardRestaurant,
                    new HomeTileAsset() {
                        Title = () => "Déj' entre collègues",
                        Description = () => "Profitez de la pause dej' pour découvrir de nouveaux collègues autour d’un déjeuner thématique ou de manière aléatoire.",
                        Image = () => "wcye_home",
                        ButtonText = () => "Voir les déjeuners disponibles"
                    }
                }
            };
        }

        /// <summary>
        /// ETR group; apart from resource names and Ref, only its Main tint differs from the values
        /// the groups share.
        /// </summary>
        public static class ETR
        {
            public static UniverseType Universe => UniverseType.TicketRestaurant;

            public static string Logo => "logo_tre";
            public static string Card => "card_tre";
            public static string Ref => "TRE";
            public static string Header => "header_tre";
            public static string Footer => "footer_tre";
            /// <summary>
            /// Same single-entry table as in ECE; a product added for one group has to be added to
            /// each group separately.
            /// </summary>
            public static Dictionary<ProductType, (string, string)> Cards => new Dictionary<ProductType, (string, string)>
            {
                { ProductType.CardRestaurant, ("background_TR", "background_card_tr") }
            };
            /// <summary>
            /// Full here is (40, 192, 212), shared with TCE, SCE and CVE; Main is the value that
            /// sets this group apart.
            /// </summary>
            public static Dictionary<ColorTint, Color> Colors => new Dictionary<ColorTint, Color>
            {
                { ColorTint.Full, Color.FromArgb(40, 192, 212) },
                { ColorTint.SemiFull, Color.FromArgb(83, 205, 221)},
                { ColorTint.Medium, Color.FromArgb(126, 217, 229)},
                { ColorTint.Light, Color.FromArgb(169, 230, 238)},
                { ColorTint.Main, Color.FromArgb(127, 194, 228)},
                { ColorTint.UltraLight, Color.FromArgb(212, 242, 246)}
            };

            /// <summary>
            /// Identical to the other groups' asset tables.
            /// </summary>
            public static Dictionary<UniverseAsset, string> Assets => new Dictionary<UniverseAsset, string>
            {
                { UniverseAsset.DeleteCard, "mise_en_opposition_tr" },
                { UniverseAsset.Solde, "solde" },
                { UniverseAsset.Activating, "activer_carte_tr" },
                { UniverseAsset.NoTransactions, "aucunes_transactions" },
                { UniverseAsset.OnBoardingBackground, "on_boarding_background" },
                { UniverseAsset.OnBoardingStep1, "on_boarding_background_step1" },
                { UniverseAsset.OnBoardingStep2, "on_boarding_background_step2" },
                { UniverseAsset.OnBoardingStep3, "on_boarding_background_step3" },
                { UniverseAsset.OnBoardingStep4, "on_boarding_background_step4" }
            };

            /// <summary>
            /// Same tile content as every other group.
            /// </summary>
            public static Dictionary<ProductType, HomeTileAsset> HomeTileAssets => new Dictionary<ProductType, HomeTileAsset>
            {
                {
                    ProductType.CardRestaurant,
                    new HomeTileAsset() {
                        Title = () => "Déj' entre collègues",
                        Description = () => "Profitez de la pause dej' pour découvrir de nouveaux collègues autour d’un déjeuner thématique ou de manière aléatoire.",
                        Image = () => "wcye_home",
                        ButtonText = () => "Voir les déjeuners disponibles"
                    }
                }
            };
        }

        /// <summary>
        /// TCE group, laid out the same as ETR with its own names, Ref and Main tint.
        /// </summary>
        public static class TCE
        {
            public static UniverseType Universe => UniverseType.TicketRestaurant;

            public static string Logo => "logo_tce";
            public static string Card => "card_tce";
            public static string Ref => "TCE";
            public static string Header => "header_tce";
            public static string Footer => "footer_tce";
            public static Dictionary<ProductType, (string, string)> Cards => new Dictionary<ProductType, (string, string)>
            {
                { ProductType.CardRestaurant, ("background_TR", "background_card_tr") }
            };
            /// <summary>
            /// Main (140, 71, 153) is the only entry differing from ETR's table.
            /// </summary>
            public static Dictionary<ColorTint, Color> Colors => new Dictionary<ColorTint, Color>
            {
                { ColorTint.Full, Color.FromArgb(40, 192, 212) },
                { ColorTint.SemiFull, Color.FromArgb(83, 205, 221)},
                { ColorTint.Medium, Color.FromArgb(126, 217, 229)},
                { ColorTint.Light, Color.FromArgb(169, 230, 238)},
                { ColorTint.Main, Color.FromArgb(140, 71, 153)},
                { ColorTint.UltraLight, Color.FromArgb(212, 242, 246)}
            };

            public static Dictionary<UniverseAsset, string> Assets => new Dictionary<UniverseAsset, string>
            {
                { UniverseAsset.DeleteCard, "mise_en_opposition_tr" },
                { UniverseAsset.Solde, "solde" },
                { UniverseAsset.Activating, "activer_carte_tr" },
                { UniverseAsset.NoTransactions, "aucunes_transactions" },
                { UniverseAsset.OnBoardingBackground, "on_boarding_background" },
                { UniverseAsset.OnBoardingStep1, "on_boarding_background_step1" },
                { UniverseAsset.OnBoardingStep2, "on_boarding_background_step2" },
                { UniverseAsset.OnBoardingStep3, "on_boarding_background_step3" },
                { UniverseAsset.OnBoardingStep4, "on_boarding_background_step4" }
            };

            public static Dictionary<ProductType, HomeTileAsset> HomeTileAssets => new Dictionary<ProductType, HomeTileAsset>
            {
                {
                    ProductType.CardRestaurant,
                    new HomeTileAsset() {
                        Title = () => "Déj' entre collègues",
                        Description = () => "Profitez de la pause dej' pour découvrir de nouveaux collègues autour d’un déjeuner thématique ou de manière aléatoire.",
                        Image = () => "wcye_home",
                        ButtonText = () => "Voir les déjeuners disponibles"
                    }
                }
            };
        }

        /// <summary>
        /// SCE group, laid out the same as ETR with its own names, Ref and Main tint.
        /// </summary>
        public static class SCE
        {
            public static UniverseType Universe => UniverseType.TicketRestaurant;

            public static string Logo => "logo_sce";
            public static string Card => "card_sce";
            public static string Ref => "SCE";
            public static string Header => "header_sce";
            public static string Footer => "footer_sce";
            public static Dictionary<ProductType, (string, string)> Cards => new Dictionary<ProductType, (string, string)>
            {
                { ProductType.CardRestaurant, ("background_TR", "background_card_tr") }
            };
            /// <summary>
            /// Main (0, 133, 155) is the only entry differing from ETR's table.
            /// </summary>
            public static Dictionary<ColorTint, Color> Colors => new Dictionary<ColorTint, Color>
            {
                { ColorTint.Full, Color.FromArgb(40, 192, 212) },
                { ColorTint.SemiFull, Color.FromArgb(83, 205, 221)},
                { ColorTint.Medium, Color.FromArgb(126, 217, 229)},
                { ColorTint.Light, Color.FromArgb(169, 230, 238)},
                { ColorTint.Main, Color.FromArgb(0, 133, 155)},
                { ColorTint.UltraLight, Color.FromArgb(212, 242, 246)}
            };

            public static Dictionary<UniverseAsset, string> Assets => new Dictionary<UniverseAsset, string>
            {
                { UniverseAsset.DeleteCard, "mise_en_opposition_tr" },
                { UniverseAsset.Solde, "solde" },
                { UniverseAsset.Activating, "activer_carte_tr" },
                { UniverseAsset.NoTransactions, "aucunes_transactions" },
                { UniverseAsset.OnBoardingBackground, "on_boarding_background" },
                { UniverseAsset.OnBoardingStep1, "on_boarding_background_step1" },
                { UniverseAsset.OnBoardingStep2, "on_boarding_background_step2" },
                { UniverseAsset.OnBoardingStep3, "on_boarding_background_step3" },
                { UniverseAsset.OnBoardingStep4, "on_boarding_background_step4" }
            };

            public static Dictionary<ProductType, HomeTileAsset> HomeTileAssets => new Dictionary<ProductType, HomeTileAsset>
            {
                {
                    ProductType.CardRestaurant,
                    new HomeTileAsset() {
                        Title = () => "Déj' entre collègues",
                        Description = () => "Profitez de la pause dej' pour découvrir de nouveaux collègues autour d’un déjeuner thématique ou de manière aléatoire.",
                        Image = () => "wcye_home",
                        ButtonText = () => "Voir les déjeuners disponibles"
                    }
                }
            };
        }

        /// <summary>
        /// CVE group, the only group where a property reads outside state, through its Logo.
        /// </summary>
        public static class CVE
        {
            public static UniverseType Universe => UniverseType.TicketRestaurant;

            /// <summary>
            /// Reads the "language" entry from Xamarin.Essentials Preferences on every access,
            /// defaulting to "fr-BE" when unset. Only an exact match with "nl-BE" picks the nl
            /// logo; "fr-BE", a missing key or any other value, such as "nl-NL" or different
            /// casing, picks the fr logo. Because it is evaluated per read, a result a caller keeps
            /// goes stale once the preference changes.
            /// </summary>
            public static string Logo => Preferences.Get("language", "fr-BE") == "nl-BE" ? "logo_cve_nl" : "logo_cve_fr";
            public static string Card => "card_cve";
            public static string Ref => "CVE";
            public static string Header => "header_cve";
            public static string Footer => "footer_cve";
            public static Dictionary<ProductType, (string, string)> Cards => new Dictionary<ProductType, (string, string)>
            {
                { ProductType.CardRestaurant, ("background_TR", "background_card_tr") }
            };
            /// <summary>
            /// Main (0, 53, 145) is the only entry differing from ETR's table.
            /// </summary>
            public static Dictionary<ColorTint, Color> Colors => new Dictionary<ColorTint, Color>
            {
                { ColorTint.Full, Color.FromArgb(40, 192, 212) },
                { ColorTint.SemiFull, Color.FromArgb(83, 205, 221)},
                { ColorTint.Medium, Color.FromArgb(126, 217, 229)},
                { ColorTint.Light, Color.FromArgb(169, 230, 238)},
                { ColorTint.Main, Color.FromArgb(0, 53, 145)},
                { ColorTint.UltraLight, Color.FromArgb(212, 242, 246)}
            };
            /// <summary>
            /// Same nine entries as the other groups.
            /// </summary>
            public static Dictionary<UniverseAsset, string> Assets => new Dictionary<UniverseAsset, string>
            {
                { UniverseAsset.DeleteCard, "mise_en_opposition_tr" },
                { UniverseAsset.Solde, "solde" },
                { UniverseAsset.Activating, "activer_carte_tr" },
                { UniverseAsset.NoTransactions, "aucunes_transactions" },
                { UniverseAsset.OnBoardingBackground, "on_boarding_background" },
                { UniverseAsset.OnBoardingStep1, "on_boarding_background_step1" },
                { UniverseAsset.OnBoardingStep2, "on_boarding_background_step2" },
                { UniverseAsset.OnBoardingStep3, "on_boarding_background_step3" },
                { UniverseAsset.OnBoardingStep4, "on_boarding_background_step4" }
            };
            /// <summary>
            /// Same tile text as the other groups; a wording change has to be made in all five.
            /// </summary>
            public static Dictionary<ProductType, HomeTileAsset> HomeTileAssets => new Dictionary<ProductType, HomeTileAsset>
            {
                {
                    ProductType.CardRestaurant,
                    new HomeTileAsset() {
                        Title = () => "Déj' entre collègues",
                        Description = () => "Profitez de la pause dej' pour découvrir de nouveaux collègues autour d’un déjeuner thématique ou de manière aléatoire.",
                        Image = () => "wcye_home",
                        ButtonText = () => "Voir les déjeuners disponibles"
                    }
                }
            };
        }
    }
}
