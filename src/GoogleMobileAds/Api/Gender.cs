/*
 * Three gender values, Unknown first, for the ad API.
 */
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female,
	}
}
