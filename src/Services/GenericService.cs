using System;

namespace Syretro.Mce.Services
{
	/// <summary>
	/// A service or channel as the pages show it.
	/// </summary>
	public class GenericService
	{
		#region private member variables
		private int number;
		private string name;
		private string displayName;
		private bool isBlocked;
		#endregion

		/// <summary>
		/// A null name is kept as an empty one, which marks a service not configured in MCE.
		/// </summary>
		public GenericService(int number, string name, string displayName, bool isBlocked)
		{
			this.number = number;
			this.name = (name == null) ? String.Empty : name;
			this.displayName = (displayName == null) ? String.Empty : displayName;
			this.isBlocked = isBlocked;
		}

		public int Number
		{
			get { return number; }
		}

		/// <summary>
		/// Never null; empty for a service not configured in MCE.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		public string DisplayName
		{
			get { return displayName; }
		}

		public bool IsBlocked
		{
			get { return isBlocked; }
			set { isBlocked = value; }
		}

		/// <summary>
		/// The lists show the display name.
		/// </summary>
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
