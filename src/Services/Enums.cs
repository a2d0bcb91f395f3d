namespace Syretro.Mce.Services
{
	/// <summary>
	/// Sort order of a column of a GenericServiceView.
	/// </summary>
	public enum SortOrder
	{
		/// <summary>
		/// Keeps the order of the collection.
		/// </summary>
		NoSort,
		/// <summary>
		/// Ascending order.
		/// </summary>
		SortAscending,
		/// <summary>
		/// Descending order.
		/// </summary>
		SortDescending
	}

	/// <summary>
	/// Which services a GenericServiceView shows by their blocked state.
	/// </summary>
	public enum BlockFilter
	{
		/// <summary>
		/// All services.
		/// </summary>
		ShowAll,
		/// <summary>
		/// Only blocked services.
		/// </summary>
		ShowBlockedOnly,
		/// <summary>
		/// Only services that are not blocked.
		/// </summary>
		ShowUnBlockedOnly
	}
}
