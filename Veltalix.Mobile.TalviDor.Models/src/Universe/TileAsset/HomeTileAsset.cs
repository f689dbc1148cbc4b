/*
 * Holds a home tile's title, description, image and button text as delegates, each defaulting to
 * returning an empty string.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Universe.TileAsset
{
	public sealed class HomeTileAsset
	{
		public Func<string> Title { get; set; } = () => string.Empty;
		public Func<string> Description { get; set; } = () => string.Empty;
		public Func<string> Image { get; set; } = () => string.Empty;
		public Func<string> ButtonText { get; set; } = () => string.Empty;
	}
}
