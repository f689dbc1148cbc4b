/*
 * Abstract map point whose subclasses expose and replace a Location position.
 */
namespace Veltalix.Mobile.TalviDor.Services.Base
{
    using Xamarin.Essentials;

    public abstract class MapPointBase
    {
        public abstract Location Position { get; }

        public abstract void UpdatePosition(Location newPosition);
    }
}
