using System.Collections.Generic;
using Microsoft.Win32;
using Syretro.Mce.Services;

namespace Syretro.Mce.ExclusionLists
{
	/// <summary>
	/// The exclusion list: the names of the services that MCE leaves out of a scan. It is kept in
	/// the registry, HKEY_LOCAL_MACHINE\SOFTWARE\mce2dvbs, value ExclusionList.
	/// </summary>
	public class ExclusionListCollection : GenericServiceCollection
	{
		private const string KEY = @"SOFTWARE\mce2dvbs";
		private const string VALUE = "ExclusionList";

		private bool hasChanged = false;

		public ExclusionListCollection()
		{
		}

		/// <summary>
		/// Holds the entries of services.
		/// </summary>
		public ExclusionListCollection(GenericServiceCollection services)
		{
			for (int i = 0; i < services.Count; i++)
			{
				Add(services[i]);
			}
		}

		/// <summary>
		/// True once an entry moved in or out.
		/// </summary>
		public bool HasChanged
		{
			get { return hasChanged; }
		}

		/// <summary>
		/// Reads the names of the excluded services from the registry; none there gives an empty
		/// list.
		/// </summary>
		public void Open()
		{
			Clear();
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY))
			{
				string[] names = (key == null) ? null : key.GetValue(VALUE) as string[];
				if (names == null) return;

				foreach (string name in names)
				{
					Add(new GenericService(0, name, name, false));
				}
			}
		}

		/// <summary>
		/// Writes the names to the registry in list order.
		/// </summary>
		public void Save()
		{
			List<string> names = new List<string>();
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name.Length > 0) names.Add(this[i].Name);
			}

			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY))
			{
				key.SetValue(VALUE, names.ToArray(), RegistryValueKind.MultiString);
			}
		}

		protected override void OnChanged()
		{
			hasChanged = true;
		}
	}
}
