/*
 * Carousel item for a blog entry: it holds the entry's title, image, description and a reformatted
 * date, and on click logs an analytics event and opens the entry's link in the browser.
 */
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Globalization;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel
{
    public class BlogItemViewModel : ItemViewModelBase
    {
        #region - Fields -

        private readonly string _link;
        private readonly IAnalyticsService _analyticsService;
        #endregion

        #region - Constructors -

        /// <summary>
        /// Initializes a new instance of the <see cref="BlogItemViewModel"/> class.
        /// </summary>
        public BlogItemViewModel(string link, string title, string imageUrl, string description, string date)
        {
            _link = link;
            Title = title;
            ImageUrl = imageUrl;
            Description = description;
            _analyticsService = SimpleIoc.Default.GetInstance<IAnalyticsService>();

            // The date string is parsed with the current culture's rules; if parsing fails, Date
            // is left null and no error is raised.
            if (DateTime.TryParse(date, out var parsedDate))
            {
                // A parsed date is always rendered with the French short date pattern, day then
                // month then four-digit year, whatever the device culture.
                Date = parsedDate.ToString("d", CultureInfo.CreateSpecificCulture("fr-FR"));
            }
        }
        #endregion

        #region - Properties -

        public string ImageUrl { get; private set; } 
        public string Description { get; private set; } 
        public string Date { get; private set; }
        #endregion

        #region - Private methods -

        protected override void Click()
        {
            // The event reuses the around-me "more outlets" tracking with the Mw label.
            _analyticsService.TrackEvent(AnalyticsStrings.ClickAroundMeMoreOutlet(AnalyticsStrings.Mw));
            try
            {
                Browser.OpenAsync(_link);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
    }
}
