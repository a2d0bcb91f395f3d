using Syretro.Mce.SnapIn;

namespace Syretro.Mce.Services
{
	/// <summary>
	/// A service of MCE. Setting IsBlocked changes only this wrapper until it is saved through
	/// MceServiceManager.ChangeServiceState.
	/// </summary>
	public class MceService : GenericService
	{
		private NativeService nativeService;

		public MceService(NativeService nativeService)
			: base(nativeService.Number, nativeService.Name, nativeService.DisplayName, nativeService.IsBlocked)
		{
			this.nativeService = nativeService;
		}

		/// <summary>
		/// The service in MCE's store.
		/// </summary>
		public NativeService NativeService
		{
			get { return nativeService; }
		}

		/// <summary>
		/// True while IsBlocked differs from the state in MCE.
		/// </summary>
		public bool BlockedChanged
		{
			get { return IsBlocked != nativeService.IsBlocked; }
		}
	}
}
