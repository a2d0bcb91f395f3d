using System;
using System.Collections.Generic;
using System.Linq;

namespace Syretro.Mce.Services
{
	/// <summary>
	/// A filtered and sorted view of a GenericServiceCollection, as a list shows it. Between
	/// BeginInit and EndInit, changes of the filters and sort orders wait for EndInit.
	/// </summary>
	public class GenericServiceView
	{
		#region private member variables
		private GenericServiceCollection collection;
		private List<GenericService> services = new List<GenericService>();
		private bool initializing = false;
		private int position = -1;

		private string displayNameFilter = String.Empty;
		private BlockFilter blockedFilter = BlockFilter.ShowAll;
		private SortOrder numberSortOrder = SortOrder.NoSort;
		private SortOrder displayNameSortOrder = SortOrder.NoSort;
		#endregion

		public GenericServiceView(GenericServiceCollection collection)
		{
			this.collection = collection;
			rebuild();
		}

		#region init
		/// <summary>
		/// Marks the start of a change of several settings.
		/// </summary>
		public void BeginInit()
		{
			initializing = true;
		}

		/// <summary>
		/// Rebuilds the view from the collection as it is now.
		/// </summary>
		public void EndInit()
		{
			initializing = false;
			rebuild();
		}
		#endregion

		#region filters and sorting
		/// <summary>
		/// Part of the display name, in any case, that the shown services hold; empty shows all.
		/// </summary>
		public string DisplayNameFilter
		{
			get { return displayNameFilter; }
			set
			{
				displayNameFilter = (value == null) ? String.Empty : value;
				changed();
			}
		}

		public BlockFilter BlockedFilter
		{
			get { return blockedFilter; }
			set
			{
				blockedFilter = value;
				changed();
			}
		}

		/// <summary>
		/// Sorting by number ends sorting by display name.
		/// </summary>
		public SortOrder NumberSortOrder
		{
			get { return numberSortOrder; }
			set
			{
				numberSortOrder = value;
				if (value != SortOrder.NoSort) displayNameSortOrder = SortOrder.NoSort;
				changed();
			}
		}

		/// <summary>
		/// Sorting by display name ends sorting by number.
		/// </summary>
		public SortOrder DisplayNameSortOrder
		{
			get { return displayNameSortOrder; }
			set
			{
				displayNameSortOrder = value;
				if (value != SortOrder.NoSort) numberSortOrder = SortOrder.NoSort;
				changed();
			}
		}
		#endregion

		#region list members
		public int Count
		{
			get { return services.Count; }
		}

		public GenericService this[int index]
		{
			get { return services[index]; }
		}

		public GenericService[] ToArray()
		{
			return services.ToArray();
		}

		public int IndexOf(object service)
		{
			return services.IndexOf(service as GenericService);
		}

		/// <summary>
		/// The selected row; it reads back within -1 and Count - 1.
		/// </summary>
		public int Position
		{
			get { return Math.Max(-1, Math.Min(position, services.Count - 1)); }
			set { position = value; }
		}
		#endregion

		#region private methods
		private void changed()
		{
			if (!initializing) rebuild();
		}

		private void rebuild()
		{
			List<GenericService> shown = new List<GenericService>();
			for (int i = 0; i < collection.Count; i++)
			{
				GenericService service = collection[i];

				if (blockedFilter == BlockFilter.ShowBlockedOnly && !service.IsBlocked) continue;
				if (blockedFilter == BlockFilter.ShowUnBlockedOnly && service.IsBlocked) continue;
				if (service.DisplayName.IndexOf(displayNameFilter, StringComparison.CurrentCultureIgnoreCase) < 0) continue;

				shown.Add(service);
			}

			// OrderBy is stable, so equal keys keep the order of the collection.
			if (numberSortOrder == SortOrder.SortAscending)
				shown = shown.OrderBy(s => s.Number).ToList();
			else if (numberSortOrder == SortOrder.SortDescending)
				shown = shown.OrderByDescending(s => s.Number).ToList();
			else if (displayNameSortOrder == SortOrder.SortAscending)
				shown = shown.OrderBy(s => s.DisplayName, StringComparer.CurrentCultureIgnoreCase).ToList();
			else if (displayNameSortOrder == SortOrder.SortDescending)
				shown = shown.OrderByDescending(s => s.DisplayName, StringComparer.CurrentCultureIgnoreCase).ToList();

			services = shown;
		}
		#endregion
	}
}
