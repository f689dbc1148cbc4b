/*
 * Covers finding a product's partners and reading its transactions, each test on its own phone and
 * servers. Home cards are picked by position, so the signed-in user's card order decides the
 * product under test. Outlets shown on the map appear as numbered markers, and switchView turns
 * the map into a list with a count label. One test widens the servers' outlet data before Start,
 * through PhoneSession's prepare callback, to get more results than fit on a page.
 */
using System;
using System.Linq;
using Veltalix.Backend;
using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    /// <summary>The partners of a product (map, list, filters, detail, category page) and its transactions (tabs, prolong).</summary>
    public class PartnerTests
    {
        /// <summary>
        /// Searching starts around the phone's position; dragging the map and tapping search-here
        /// reloads around the map's new center, and going back to the filters starts from the phone
        /// again.
        /// </summary>
        [Fact]
        public void SeeMoreShowsTheProductsOutletsAroundThePhoneOnTheMapAndInTheListAndSearchHereReloadsWhereTheMapWasDragged()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            phone.Steps("item home_cards_rv 0", "tap activity_universe_seeMoreButton");

            // The map opens centered on the phone's coordinates, showing only this product's
            // outlets.
            var map = phone.Do("tap validate_button");
            Assert.Contains("map: camera lat/lng: (50.8467,4.3525)", map);
            Assert.Contains("marker [1] Le Comptoir des Herbes", map);
            Assert.DoesNotContain("Cinéma Galerie Royale", map);
            var list = phone.Do("tap switchView");
            Assert.Contains("resultLabel: \"Nombre de résultats : 11\"", list);
            // The list gives each outlet's distance from the phone.
            Assert.Contains("name_partner=\"Le Comptoir des Herbes\"; distance=\"149 m\"", list);

            // After the first switchView the list is showing, so switchView goes back to the map
            // before panning.
            phone.Steps("tap switchView", "pan 50.466,4.867");
            var namur = phone.Do("tap searchHereButton");
            Assert.Contains("marker [1] Bistro Citadelle", namur);
            Assert.DoesNotContain("Le Comptoir des Herbes", namur);
            // No outlet of the product lies around these coordinates, so the list is empty.
            phone.Steps("pan 51.2090,3.2240", "tap searchHereButton");
            var none = phone.Do("tap switchView");
            Assert.Contains("resultLabel: \"Nombre de résultats : 0\"", none);
            Assert.Contains("LPRecyclerView: list of 0", none);

            // Back returns to the filters; validating again searches around the phone once more,
            // giving the first eleven results.
            phone.Steps("back");
            Assert.Contains("marker [1] Le Comptoir des Herbes", phone.Do("tap validate_button"));
            Assert.Contains("resultLabel: \"Nombre de résultats : 11\"", phone.Do("tap switchView"));
        }

        /// <summary>
        /// The list loads outlets a page at a time, and the next page must come from the dragged-to
        /// area, not from around the phone.
        /// </summary>
        [Fact]
        public void AfterSearchingWhereTheMapWasDraggedTheListsNextPageIsFromThereToo()
        {
            // 55 more outlets of the product in Liège: more than a page.
            using var phone = new PhoneSession(state =>
            {
                // Copying an existing outlet's phone number, hours and supported products makes
                // the new outlets serve the same product.
                var model = state.Outlets.First(o => o.Title == "Snack Anspach");
                // Range(10, 55) gives i from 10 to 64, so references VTX-LGE-10 to VTX-LGE-64 and
                // latitudes from 50.6326 + 0.0010 = 50.6336 up to 50.6326 + 0.0064 = 50.6390, all
                // just north of the panned point.
                state.Outlets.AddRange(Enumerable.Range(10, 55).Select(i => new OutletRecord
                {
                    OutletRef = "VTX-LGE-" + i, Title = "Friterie Liège " + i, MerchantName = "Friterie Liège " + i, PhoneNumber = model.PhoneNumber,
                    Address = new OutletAddressRecord { StreetName = "Place du Marché", StreetNumber = i.ToString(), ZipCode = "4000", CityName = "Liège", Latitude = 50.6326 + i / 10000.0, Longitude = 5.5797 },
                    OpeningHours = model.OpeningHours, SupportedProducts = model.SupportedProducts
                }));
            });
            phone.Start();
            phone.SignInToHome();
            phone.Steps("item home_cards_rv 0", "tap activity_universe_seeMoreButton", "tap validate_button", "pan 50.6326,5.5797", "tap searchHereButton");

            // The count label follows the rows loaded, 50 for the first page.
            Assert.Contains("resultLabel: \"Nombre de résultats : 50\"", phone.Do("tap switchView"));
            // Scrolling to row 50 loads the remaining five of the 55.
            Assert.Contains("resultLabel: \"Nombre de résultats : 55\"", phone.Do("scroll LPRecyclerView 50"));
        }

        [Fact]
        public void AnSceCategoryIconOpensThePartnersOfThatCategory()
        {
            using var phone = new PhoneSession();
            phone.Start();
            // This user's second home card is the SCE product whose category icons are tested.
            phone.SignInToHome("jan.peeters@example.com", "TalviDor2024");
            phone.Do("item home_cards_rv 1");

            var culture = phone.Do("tap sce_filter_culture_icon");
            Assert.Contains("marker [1] Cinéma Galerie Royale", culture);
            Assert.DoesNotContain("Piscine Haute", culture);
        }

        [Fact]
        public void TheFiltersCategorySubCategoryAndSearchTextNarrowThePartners()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            phone.Steps("item home_cards_rv 0", "tap activity_universe_seeMoreButton");

            // Choosing type 0 lists its subcategories, the first being Pizzerias.
            Assert.Contains("[1] subcategory_text=\"Pizzerias\"", phone.Do("item outlet_recycler_types 0"));
            // Subcategory, search text and validation together leave a single outlet.
            phone.Steps("item outlet_subtype_recycler 0", "type query_text Canal", "tap validate_button");

            var list = phone.Do("tap switchView");
            Assert.Contains("resultLabel: \"Nombre de résultats : 1\"", list);
            Assert.Contains("name_partner=\"Brasserie du Canal\"", list);
        }

        [Fact]
        public void AnOutletOfACategoryOpensItsDetailWhoseAddressLeadsToTheDirections()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            // Home card 1, then category 0, then the list view; row 1 is the outlet whose detail
            // is opened.
            phone.Steps("item home_cards_rv 1", "item recycler_view 0", "tap switchView");

            var detail = phone.Do("item LPRecyclerView 1");
            Assert.Contains("detail_partner_name_partner: \"Fit Loi Club\"", detail);
            Assert.Contains("detail_partner_address1_label: \"120 Rue de la Loi\"", detail);
            Assert.Contains("detail_partner_address2_label: \"1040 Etterbeek\"", detail);
            Assert.Contains("detail_partner_phone: \"+32 2 512 09 19\"", detail);
            Assert.Contains("/outlets/VTX-OUT-009/site", detail);
            // Tapping the address block opens a navigation link to the outlet's coordinates.
            Assert.Contains("google.navigation:q=50.843,4.379&mode=w", phone.Do("tap detail_partner_addressBloc"));
        }

        /// <summary>
        /// An eco product's category page lists its products, then continues to the filters, whose
        /// category choice does not carry over to another product.
        /// </summary>
        [Fact]
        public void AnEcoCategoryShowsItsProductsAndContinuesToTheFilters()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            phone.Do("item home_cards_rv 2");

            var category = phone.Do("item recycler_view 1");
            Assert.Contains("category_title: \"Alimentation bio\"", category);
            Assert.Contains("category_icon: @drawable/cat_be_ece_sea_002", category);
            // The category holds three products.
            Assert.Contains("categoryContentProductRecyclerView: list of 3", category);
            Assert.Contains("category_title=\"Fruits et légumes bio\"", category);
            Assert.Contains("poi_logo_name_text_view=\"Seconde main\"", phone.Do("tap continue_btn"));
            var partners = phone.Do("tap validate_button");
            Assert.Contains("marker [1] Marché Vert Dansaert", partners);
            Assert.DoesNotContain("Jardinerie Namur", partners);
            // The ECE category chosen there is not TRE's, so TRE's partners all show.
            phone.Steps("back", "back", "back", "back", "item home_cards_rv 0", "tap activity_universe_seeMoreButton");
            Assert.Contains("marker [1] Le Comptoir des Herbes", phone.Do("tap validate_button"));
        }

        /// <summary>
        /// Credits and debits split the nine transactions into 3 and 6; the café row is a debit, so
        /// it is missing from the credits tab.
        /// </summary>
        [Fact]
        public void TheBalanceOpensTheProductsTransactionsWithTheCreditAndDebitTabs()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            phone.Do("item home_cards_rv 0");

            var all = phone.Do("tap activity_univers_balanceLabel");
            Assert.Contains("transactionsRecyclerView: list of 9", all);
            Assert.Contains("restaurant=\"Café Flandre\"", all);
            var credits = phone.Do("tap btnCredits");
            Assert.Contains("transactionsRecyclerView: list of 3", credits);
            Assert.DoesNotContain("Café Flandre", credits);
            Assert.Contains("transactionsRecyclerView: list of 6", phone.Do("tap btnDebits"));
        }

        [Fact]
        public void ProlongingAnExpiredCreditRenewsItAndTheListShowsItGivenBack()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            // The Prolongation row is the expired credit that can be prolonged.
            phone.Steps("item home_cards_rv 0", "tap activity_univers_balanceLabel", "tap Prolongation");

            Assert.Contains("descriptionLabel: \"La validité a bien été prolongée.\"", phone.Do("tap interactionButton"));
            var list = phone.Do("tap closeBtn");
            // Once prolonged, the credit no longer offers prolongation.
            Assert.DoesNotContain("Prolongation", list);
            // The first row is a refund of 16,00 dated today, matched as dd.MM.yyyy with any time
            // after it.
            Assert.Matches($@"\[0\] transaction_logo=@drawable/icon_refund; transaction_date=""{DateTime.Now:dd\.MM\.yyyy} [0-9:]+""; amount=""16,00", list);
        }
    }
}
