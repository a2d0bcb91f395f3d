using System.Collections.Generic;
using Syretro.Mce.SnapIn;

namespace Syretro.Mce.Services
{
	/// <summary>
	/// MCE's side: reads services and channels from MCE's store and writes changes back. Each
	/// Get call reads the store afresh; the Change calls and Save act on the store read last.
	/// </summary>
	public class MceServiceManager
	{
		private MceStore store = null;

		public MceServiceManager()
		{
		}

		#region reading
		/// <summary>
		/// The services of MCE, wrapped so that their blocked state can be changed and saved.
		/// </summary>
		public GenericServiceCollection GetNativeServices()
		{
			GenericServiceCollection list = new GenericServiceCollection();
			foreach (NativeService service in readStore().Services)
			{
				list.Add(new MceService(service));
			}
			return list;
		}

		/// <summary>
		/// Plain copies of the services of MCE.
		/// </summary>
		public GenericServiceCollection GetGenericServices()
		{
			GenericServiceCollection list = new GenericServiceCollection();
			foreach (NativeService service in readStore().Services)
			{
				list.Add(new GenericService(service.Number, service.Name, service.DisplayName, service.IsBlocked));
			}
			return list;
		}

		/// <summary>
		/// The channels of MCE in lineup order.
		/// </summary>
		public GenericServiceCollection GetChannelCollection()
		{
			GenericServiceCollection list = new GenericServiceCollection();
			foreach (NativeChannel channel in readStore().Channels)
			{
				list.Add(new MceChannel(channel));
			}
			return list;
		}
		#endregion

		#region changing
		public void ChangeServiceState(bool block, MceService[] services)
		{
			foreach (MceService service in services)
			{
				service.NativeService.IsBlocked = block;
			}
		}

		/// <summary>
		/// Blocks or unblocks every service of each channel.
		/// </summary>
		public void ChangeChannelState(bool block, MceChannel[] channels)
		{
			foreach (MceChannel channel in channels)
			{
				foreach (NativeService service in channel.NativChannel.Services)
				{
					service.IsBlocked = block;
				}
			}
		}

		/// <summary>
		/// Puts the channels of order first, in that order, then the others in their old order,
		/// and numbers the lineup from 1.
		/// </summary>
		public void ReorderChannels(GenericServiceCollection order)
		{
			List<NativeChannel> lineup = new List<NativeChannel>();
			for (int i = 0; i < order.Count; i++)
			{
				MceChannel channel = order[i] as MceChannel;
				if (channel != null && store.Channels.Contains(channel.NativChannel) && !lineup.Contains(channel.NativChannel))
				{
					lineup.Add(channel.NativChannel);
				}
			}
			foreach (NativeChannel channel in store.Channels)
			{
				if (!lineup.Contains(channel)) lineup.Add(channel);
			}

			for (int i = 0; i < lineup.Count; i++)
			{
				lineup[i].Number = i + 1;
			}
			store.Channels.Clear();
			store.Channels.AddRange(lineup);
		}

		/// <summary>
		/// Deletes all services in MCE at once.
		/// </summary>
		public void DeleteAllServices()
		{
			readStore().DeleteAllServices();
		}

		/// <summary>
		/// Writes the changes to MCE's store.
		/// </summary>
		public void Save()
		{
			store.Save();
		}
		#endregion

		private MceStore readStore()
		{
			store = MceStore.Open();
			return store;
		}
	}
}
