namespace GoogleMobileAds.Api
{
	/// <summary>
	/// This enumeration specifies your user's gender for demographic based ad targeting.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Unknown gender.
		/// </summary>
		Unknown,

		/// <summary>
		/// Male.
		/// </summary>
		Male = 1,

		/// <summary>
		/// Female.
		/// </summary>
		Female = 2
	}
}
