namespace GeoUtility.GeoSystem.Helper
{
	/// <summary>
	/// providing different reference systems
	/// for coordinates
	/// </summary>
	public enum GeoDatum {
		/// <summary>
		/// first member, so an unset GeoDatum value defaults to WGS84.
		/// </summary>
		WGS84,
		Potsdam,
	}
}
