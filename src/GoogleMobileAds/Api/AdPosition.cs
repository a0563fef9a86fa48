/*
 * Screen edges, top or bottom, where a banner ad is placed.
 */
namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
	}
}
