namespace GoogleMobileAds.Api
{
	/// <summary>
	/// This enumeration specifies the position where the ad view will be placed on the screen. For
	/// all banner ads, use Top and Bottom. Native ads can be placed
	/// in any AdPosition.
	/// </summary>
	public enum AdPosition {
		/// <summary>
		/// Position at the top of the screen.
		/// </summary>
		Top,

		/// <summary>
		/// Position at the bottom of the screen.
		/// </summary>
		Bottom,

		/// <summary>
		/// Position at the top left of the screen.
		/// </summary>
		TopLeft = 2,

		/// <summary>
		/// Position at top right of the screen.
		/// </summary>
		TopRight = 3,

		/// <summary>
		/// Position at bottom left of the screen.
		/// </summary>
		BottomLeft = 4,

		/// <summary>
		/// Position at bottom right of the screen.
		/// </summary>
		BottomRight = 5
	}
}
