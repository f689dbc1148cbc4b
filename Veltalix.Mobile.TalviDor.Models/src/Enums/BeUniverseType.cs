/*
 * Defines a fixed set of universe instances. Each one bundles a numeric code, a label, a display
 * name, a product code, four image resource names and a color. Callers can convert an instance to
 * its code or its label implicitly. The From and FromName delegates do the reverse lookup; they
 * are built once from dictionaries when the type initializes. ToList, From and FromName all cover
 * only TRE, so the other instances are reachable only through their static fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Veltalix.Mobile.Framework;

namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    /// <summary>
    /// Instances are immutable. Because the class overrides no equality members, two instances
    /// compare by reference.
    /// </summary>
    public class BeUniverseType : IValue
    {
        #region FIELDS ====================================================================================================

        private readonly int _code;
        private readonly string _label;
        private readonly string _displayName;

        private readonly string _productCode;

        private readonly string _headerLogo;
        private readonly string _headerImage;
        private readonly string _footerImage;
        private readonly string _cardImage;
        private readonly Color _productColor;
        #endregion

        #region BUILT-IN ==================================================================================================

        /// <summary>
        /// The description argument is stored as DisplayName. No argument is checked, so null
        /// strings pass straight through to the properties.
        /// </summary>
        public BeUniverseType
        (
            int code,
            string label,
            string description,
            string productCode,
            string headerLogo,
            string headerImage,
            string footerImage,
            string cardImage,
            Color productColor
        )
        {
            _code = code;
            _label = label;
            _displayName = description;
            _productCode = productCode;
            _headerLogo = headerLogo;
            _headerImage = headerImage;
            _footerImage = footerImage;
            _cardImage = cardImage;
            _productColor = productColor;
        }

        /// <summary>
        /// A null reference throws NullReferenceException because the field is read directly. TRL
        /// and TCL both convert to 0, the same as TRE.
        /// </summary>
        public static implicit operator int(BeUniverseType value)
        {
            return value._code;
        }

        /// <summary>
        /// Yields Label, not DisplayName; for example, TRL converts to "TRL" even though its
        /// DisplayName is "TRE".
        /// </summary>
        public static implicit operator string(BeUniverseType value)
        {
            return value._label;
        }

        #endregion

        #region PROPERTIES ================================================================================================

        public int Code
        {
            get { return _code; }
        }

        public string Label
        {
            get { return _label; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }
        
        public string ProductCode
        {
            get { return _productCode; }
        }

        public string HeaderLogo
        {
            get { return _headerLogo; }
        }

        public string HeaderImage
        {
            get { return _headerImage; }
        }

        public string FooterImage
        {
            get { return _footerImage; }
        }

        public string CardImage
        {
            get { return _cardImage; }
        }

        public Color ProductColor
        {
            get { return _productColor; }
        }

        #endregion

        #region ENUMERATION ===============================================================================================

        /// <summary>
        /// Builds a new one-element array on every call; ECE, SCE, TCE, TRL and TCL are not
        /// included.
        /// </summary>
        public static IEnumerable<BeUniverseType> ToList()
        {
            return new[] { TRE };
        }

        #endregion

        #region BUILT-IN INSTANCES ========================================================================================

        /// <summary>
        /// Arguments follow constructor order: code, label, display name, product code, then logo,
        /// header, footer and card names. Color.FromArgb with three arguments gives full opacity.
        /// </summary>
        public static readonly BeUniverseType TRE = new BeUniverseType(0, "TRE", "TRE", "ETR", "logo_tre", "header_tre", "footer_tre", "card_tre", Color.FromArgb(127, 194, 228));
        public static readonly BeUniverseType ECE = new BeUniverseType(1, "ECE", "ECE", "EEC", "logo_ece", "header_ece", "footer_ece", "card_ece", Color.FromArgb(178, 207, 66));
        public static readonly BeUniverseType SCE = new BeUniverseType(2, "SCE", "SCE", "ESC", "logo_sce", "header_sce", "footer_sce", "card_sce", Color.FromArgb(0, 133, 155));
        public static readonly BeUniverseType TCE = new BeUniverseType(3, "TCE", "TCE", "ETC", "logo_tce", "header_tce", "footer_tce", "card_tce", Color.FromArgb(140, 71, 153));
        /// <summary>
        /// TRL and TCL reuse code 0 and every TRE value except the label, so a lookup by their code
        /// returns TRE.
        /// </summary>
        public static readonly BeUniverseType TRL = new BeUniverseType(0, "TRL", "TRE", "ETR", "logo_tre", "header_tre", "footer_tre", "card_tre", Color.FromArgb(127, 194, 228));
        public static readonly BeUniverseType TCL = new BeUniverseType(0, "TCL", "TRE", "ETR", "logo_tre", "header_tre", "footer_tre", "card_tre", Color.FromArgb(127, 194, 228));

        #endregion

        #region CORE INVOCATIONS ==========================================================================================

        /// <summary>
        /// The dictionary is built once and captured by the returned lambda, so every call shares
        /// it. An absent code such as 1 throws KeyNotFoundException instead of returning null.
        /// </summary>
        internal static Func<int, BeUniverseType> FromCodeCore()
        {
            var values = new Dictionary<int, BeUniverseType>
            {
                { 0, TRE }
            };

            return code => values[code];
        }

        /// <summary>
        /// Input is lowercased with the current culture before lookup, so casing does not matter. A
        /// null name throws NullReferenceException. The only key is not any instance's Label, so
        /// FromName("TRE") throws KeyNotFoundException.
        /// </summary>
        internal static Func<string, BeUniverseType> FromNameCore()
        {
            var values = new Dictionary<string, BeUniverseType>
            {
                { "ticketrestaurant", TRE }
            };

            return name => values[name.ToLower()];
        }

        #endregion

        #region INTERFACES IMPLEMENTATIONS ================================================================================

        /// <summary>
        /// Static readonly fields initialize in textual order, so these run after the instances
        /// above exist. Moved above them, the dictionaries would capture null entries.
        /// </summary>
        public static readonly Func<int, BeUniverseType> From = FromCodeCore();
        public static readonly Func<string, BeUniverseType> FromName = FromNameCore();
        #endregion
    }
}
