/*
 * Gets the device's current position through the Geolocator plugin, waiting at most 10 seconds for
 * a fix.
 */
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;

namespace LorvoNia.Helpers
{
    public static class GetPosition
    {
        public static async Task<Position> CurrentLocation()
        {
            try
            {
                var locator = Plugin.Geolocator.CrossGeolocator.Current;
                locator.DesiredAccuracy = 100;
                // Throwing here routes the unavailable and disabled cases into the same catch, so
                // every failure, including the timeout, returns null.
                if (!locator.IsGeolocationAvailable||!locator.IsGeolocationEnabled)
                {
                    throw new Exception();
                }

                return await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
            }
            catch (Exception)
            {
                 return null;
            }
        }
    }
}
