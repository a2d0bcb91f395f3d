namespace Syretro.Mce.UI
{
	/// <summary>
	/// A page of the main window.
	/// </summary>
	public interface ILoadable
	{
		/// <summary>
		/// Called once, the first time the page is shown inside the main window.
		/// </summary>
		bool Load();

		/// <summary>
		/// Called each time the page is shown; it loads the data.
		/// </summary>
		bool Activate();

		/// <summary>
		/// Called before another page is shown; false keeps this page.
		/// </summary>
		bool Deactivate();

		/// <summary>
		/// Called when the main window closes; false keeps it open.
		/// </summary>
		bool Unload();

		/// <summary>
		/// Reloads the data from MCE.
		/// </summary>
		void Refresh();

		/// <summary>
		/// The help topic of the page, a file beside the program.
		/// </summary>
		string HelpKeyword { get; }
	}
}
