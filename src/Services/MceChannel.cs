using Syretro.Mce.SnapIn;

namespace Syretro.Mce.Services
{
	/// <summary>
	/// A channel of MCE's lineup. It counts as blocked where it has services and all of them are
	/// blocked.
	/// </summary>
	public class MceChannel : GenericService
	{
		private NativeChannel nativeChannel;
		private bool blockedAtStart;

		public MceChannel(NativeChannel nativeChannel)
			: base(nativeChannel.Number, nativeChannel.Name, nativeChannel.DisplayName, false)
		{
			this.nativeChannel = nativeChannel;

			blockedAtStart = nativeChannel.Services.Length > 0;
			foreach (NativeService service in nativeChannel.Services)
			{
				if (!service.IsBlocked) blockedAtStart = false;
			}
			IsBlocked = blockedAtStart;
		}

		/// <summary>
		/// The channel in MCE's store.
		/// </summary>
		public NativeChannel NativChannel
		{
			get { return nativeChannel; }
		}

		/// <summary>
		/// True while IsBlocked differs from the state the channel was read with.
		/// </summary>
		public bool BlockedChanged
		{
			get { return IsBlocked != blockedAtStart; }
		}
	}
}
