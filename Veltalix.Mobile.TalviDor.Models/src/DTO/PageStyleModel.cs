using System.Drawing;

namespace Veltalix.Mobile.TalviDor.Models.DTO
{
    /// <summary>
    /// It describes the style and the visual elements of a page, based on a product
    /// </summary>
    public class PageStyleModel
    {
        /// <summary>
        /// Gets the URL of the header image.
        /// </summary>
        /// <value>The header image.</value>
        public string HeaderImage { get; private set; }

        /// <summary>
        /// Gets the URL of the header logo.
        /// </summary>
        /// <value>The header logo.</value>
        public string HeaderLogo { get; private set; }

        /// <summary>
        /// Gets the URL of the footer image.
        /// </summary>
        /// <value>The footer image.</value>
        public string FooterImage { get; private set; }

        /// <summary>
        /// Gets the color of the product.
        /// </summary>
        /// <value>The color of the product.</value>
        public Color ProductColor { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageStyleModel"/> class.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="logo">The logo.</param>
        /// <param name="footer">The footer.</param>
        /// <param name="color">The color.</param>
        public PageStyleModel(string header, string logo, string footer, Color color)
        {
            // Values are kept as given; null URLs are not replaced here.
            this.HeaderImage = header;
            this.HeaderLogo = logo;
            this.FooterImage = footer;
            this.ProductColor = color;
        }
    }
}
