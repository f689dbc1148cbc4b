/*
 * Holds one branded theme: per-product card images and home tiles, colour tints, named assets and
 * wordings, plus top-level logo, card, header and footer names. Each Get method looks up a key in
 * the matching dictionary through a framework TryGetValue that yields a presence flag with the
 * value. Asset, wording and colour lookups throw on a missing key, while card background and home
 * tile lookups return an Optional. Static properties build ready-made themes by copying fields
 * from UniverseData entries.
 */
using System;
using System.Collections.Generic;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Universe.TileAsset;
using System.Drawing;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.Framework.Extensions;

namespace Veltalix.Mobile.TalviDor.Models.Universe.Base
{
	public sealed class UniverseAssets
	{
		/// <summary>
		/// Keyed by product type; each value pairs a logo name with a background name and is read
		/// by GetCardBackground.
		/// </summary>
		public Dictionary<ProductType, (string Logo, string Background)> Cards { get; set; }

		public Dictionary<ColorTint, Color> Colors { get; set; }

		public Dictionary<UniverseAsset, string> Assets { get; set; }

		/// <summary>
		/// The only dictionary given an initial value. The static presets below do not set it, so
		/// GetWordings throws for every key on them until Wordings is assigned.
		/// </summary>
		public Dictionary<UniverseWording, string> Wordings { get; set; } = new Dictionary<UniverseWording, string>();

		public Dictionary<ProductType, HomeTileAsset> HomeTileAssets { get; set; }

		public UniverseType Universe { get; set; }

		public string Logo { get; set; }

		public string Card { get; set; }

		public string Header { get; set; }

		public string Footer { get; set; }

		#region Function

		/// <summary>
		/// Throws ArgumentNullException for a null key and an ArgumentException naming the key when
		/// it is missing, so callers never receive a fallback value.
		/// </summary>
		public string GetAsset(UniverseAsset asset)
		{
			if (asset == null) throw new ArgumentNullException(nameof(asset));
			(bool isPresent, string value) = Assets.TryGetValue(asset);
			if (!isPresent) throw new ArgumentException($"{asset} is an invalid key");
			return value;
		}

		/// <summary>
		/// Same contract as GetAsset, applied to Wordings.
		/// </summary>
		public string GetWordings(UniverseWording universeWording)
		{
			if (universeWording == null) throw new ArgumentNullException(nameof(universeWording));
			(bool isPresent, string value) = Wordings.TryGetValue(universeWording);
			if (!isPresent) throw new ArgumentException($"{universeWording} is an invalid key");
			return value;
		}


		/// <summary>
		/// Same contract as GetAsset, applied to Colors.
		/// </summary>
		public Color GetColor(ColorTint tint)
		{
			if (tint == null) throw new ArgumentNullException(nameof(tint));
			(bool isPresent, var color) = Colors.TryGetValue(tint);
			if (!isPresent) throw new ArgumentException($"{tint} is an invalid key");
			return color;
		}


		/// <summary>
		/// A stored pair wins. When the product has none and the theme is TicketRestaurant, the
		/// fixed pair ("background_TR","background_card_tr") is returned; otherwise Optional.Empty.
		/// The two With conditions exclude each other, so at most one can match.
		/// </summary>
		public Optional<(string Logo, string Background)> GetCardBackground(ProductType productType)
		{
			if (productType == null) throw new ArgumentNullException(nameof(productType));
			(bool isPresent, (string logo, string background)) = Cards.TryGetValue(productType);
			return (isPresent, (logo, background)).Match()
				.With(x => x.isPresent, x => Optional.Of<(string Logo, string Background)>((logo, background))).With(
					x => !x.isPresent && Universe == UniverseType.TicketRestaurant,
					x => Optional.Of<(string Logo, string Background)>(("background_TR","background_card_tr"))).Else(x => Optional.Empty).Do();
		}

		/// <summary>
		/// Returns Optional.Empty instead of throwing when the product has no tile.
		/// </summary>
		public Optional<HomeTileAsset> GetHomeTileAsset(ProductType productType)
		{
			if (productType == null) throw new ArgumentNullException(nameof(productType));
			(bool isPresent, var asset) = HomeTileAssets.TryGetValue(productType);
			if(!isPresent) return Optional.Empty;
			return Optional.Of(asset);
		}

		#endregion

		#region VeltalixCodex

		/// <summary>
		/// Filled by each preset from its UniverseData entry.
		/// </summary>
		public string Ref { get; set; }
		/// <summary>
		/// Each read of a preset property builds a new UniverseAssets, so changes made to one
		/// returned object do not appear on the next read. This one copies the fields of
		/// UniverseData.ETR.
		/// </summary>
		public static UniverseAssets Ctr => new UniverseAssets
		{
			Ref = UniverseData.ETR.Ref,
			Assets = UniverseData.ETR.Assets,
			Colors = UniverseData.ETR.Colors,
			Logo = UniverseData.ETR.Logo,
			Footer = UniverseData.ETR.Footer,
			Header = UniverseData.ETR.Header,
			Universe = UniverseData.ETR.Universe,
			Cards = UniverseData.ETR.Cards,
			Card = UniverseData.ETR.Card,
			HomeTileAssets = UniverseData.ETR.HomeTileAssets
		};

		/// <summary>
		/// Built the same way as Ctr, from UniverseData.ECE.
		/// </summary>
		public static UniverseAssets Ece => new UniverseAssets
		{
			Ref = UniverseData.ECE.Ref,
			Assets = UniverseData.ECE.Assets,
			Colors = UniverseData.ECE.Colors,
			Logo = UniverseData.ECE.Logo,
			Footer = UniverseData.ECE.Footer,
			Header = UniverseData.ECE.Header,
			Universe = UniverseData.ECE.Universe,
			Cards = UniverseData.ECE.Cards,
			Card = UniverseData.ECE.Card,
			HomeTileAssets = UniverseData.ECE.HomeTileAssets
		};


		/// <summary>
		/// Built the same way as Ctr, from UniverseData.TCE.
		/// </summary>
		public static UniverseAssets Tce => new UniverseAssets
		{
			Ref = UniverseData.TCE.Ref,
			Assets = UniverseData.TCE.Assets,
			Colors = UniverseData.TCE.Colors,
			Logo = UniverseData.TCE.Logo,
			Footer = UniverseData.TCE.Footer,
			Header = UniverseData.TCE.Header,
			Universe = UniverseData.TCE.Universe,
			Cards = UniverseData.TCE.Cards,
			Card = UniverseData.TCE.Card,
			HomeTileAssets = UniverseData.TCE.HomeTileAssets
		};

		/// <summary>
		/// Built the same way as Ctr, from UniverseData.SCE.
		/// </summary>
		public static UniverseAssets Sce => new UniverseAssets
		{
			Ref = UniverseData.SCE.Ref,
			Assets = UniverseData.SCE.Assets,
			Colors = UniverseData.SCE.Colors,
			Logo = UniverseData.SCE.Logo,
			Footer = UniverseData.SCE.Footer,
			Header = UniverseData.SCE.Header,
			Universe = UniverseData.SCE.Universe,
			Card = UniverseData.SCE.Card,
			Cards = UniverseData.SCE.Cards,
			HomeTileAssets = UniverseData.SCE.HomeTileAssets
		};

		/// <summary>
		/// Built the same way as Ctr, from UniverseData.CVE.
		/// </summary>
		public static UniverseAssets Cve => new UniverseAssets
		{
			Ref = UniverseData.CVE.Ref,
			Assets = UniverseData.CVE.Assets,
			Colors = UniverseData.CVE.Colors,
			Logo = UniverseData.CVE.Logo,
			Footer = UniverseData.CVE.Footer,
			Header = UniverseData.CVE.Header,
			Universe = UniverseData.CVE.Universe,
			Card = UniverseData.CVE.Card,
			Cards = UniverseData.CVE.Cards,
			HomeTileAssets = UniverseData.CVE.HomeTileAssets
		};

		#endregion
	}
}
