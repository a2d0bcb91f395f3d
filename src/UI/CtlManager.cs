/*
 * Keeps one process-wide static table that maps a Type to a registered Control instance;
 * registering the same type again replaces its control.
 */
using System;
using Syretro.Mce.Services;
using Syretro.Mce.SnapIn;

using System.Windows.Forms;

namespace Syretro.Mce.UI
{
	public class CtlManager
	{
		#region managing controls
		static System.Collections.Hashtable _ctlTypes = new System.Collections.Hashtable();

		private CtlManager()
		{
		}

		
		/// <summary>
		/// Returns null for a type that was never registered.
		/// </summary>
		public static Control  GetControl(Type type)
		{
			return  (Control)_ctlTypes[type];
		}

		public static void RegisterNewControl(Type type, Control ctl)
		{
			if (!_ctlTypes.ContainsKey(type))
			{
				_ctlTypes.Add(type, ctl);
			}
			else
			{
				_ctlTypes[type] = ctl;
			}
		}
		#endregion
		
		public static event EventHandler ControlChanged;

	}


}
