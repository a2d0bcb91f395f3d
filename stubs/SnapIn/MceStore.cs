// Stand-in for Windows Media Center and its guide store, which don't run here. It keeps what
// Media Center would hold (the services and the channel lineup) in MceStore.xml in the current
// directory, and offers only the members that the program calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Syretro.Mce.SnapIn
{
	/// <summary>
	/// A service (a programme source found by a scan) as Media Center keeps it.
	/// </summary>
	public class NativeService
	{
		/// <summary>Service number; it identifies the service within the store.</summary>
		public int Number;
		/// <summary>Name of the service; empty for a service not configured in Media Center.</summary>
		public string Name = String.Empty;
		/// <summary>Name shown to the user.</summary>
		public string DisplayName = String.Empty;
		/// <summary>True while the service is blocked.</summary>
		public bool IsBlocked;
	}

	/// <summary>
	/// A channel of the lineup and the services that it shows.
	/// </summary>
	public class NativeChannel
	{
		/// <summary>Position in the lineup, counted from 1.</summary>
		public int Number;
		/// <summary>Name of the channel.</summary>
		public string Name = String.Empty;
		/// <summary>Name shown to the user.</summary>
		public string DisplayName = String.Empty;
		/// <summary>Services of this channel; objects of the same store's service list.</summary>
		public NativeService[] Services = new NativeService[0];
	}

	/// <summary>
	/// The store of Media Center: its services and its channel lineup, read from and written to
	/// MceStore.xml in the current directory.
	/// </summary>
	public class MceStore
	{
		/// <summary>File name of the store, in the current directory.</summary>
		public const string FileName = "MceStore.xml";

		private string path;
		private List<NativeService> services = new List<NativeService>();
		private List<NativeChannel> channels = new List<NativeChannel>();

		private MceStore(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// Reads the store; throws where there is none or it can't be read.
		/// </summary>
		public static MceStore Open()
		{
			MceStore store = new MceStore(Path.Combine(Environment.CurrentDirectory, FileName));
			XmlDocument doc = new XmlDocument();
			doc.Load(store.path);

			Dictionary<int, NativeService> byNumber = new Dictionary<int, NativeService>();
			foreach (XmlElement e in doc.SelectNodes("/MceStore/Services/Service"))
			{
				NativeService service = new NativeService();
				service.Number = Int32.Parse(e.GetAttribute("Number"), CultureInfo.InvariantCulture);
				service.Name = e.GetAttribute("Name");
				service.DisplayName = e.GetAttribute("DisplayName");
				service.IsBlocked = XmlConvert.ToBoolean(e.GetAttribute("IsBlocked"));
				store.services.Add(service);
				byNumber[service.Number] = service;
			}

			foreach (XmlElement e in doc.SelectNodes("/MceStore/Channels/Channel"))
			{
				NativeChannel channel = new NativeChannel();
				channel.Number = Int32.Parse(e.GetAttribute("Number"), CultureInfo.InvariantCulture);
				channel.Name = e.GetAttribute("Name");
				channel.DisplayName = e.GetAttribute("DisplayName");

				List<NativeService> list = new List<NativeService>();
				foreach (XmlElement s in e.SelectNodes("Service"))
				{
					list.Add(byNumber[Int32.Parse(s.GetAttribute("Number"), CultureInfo.InvariantCulture)]);
				}
				channel.Services = list.ToArray();
				store.channels.Add(channel);
			}
			return store;
		}

		/// <summary>All services of the store.</summary>
		public List<NativeService> Services
		{
			get { return services; }
		}

		/// <summary>The channels in lineup order.</summary>
		public List<NativeChannel> Channels
		{
			get { return channels; }
		}

		/// <summary>
		/// Deletes every service, and with them the channels, and writes the store at once.
		/// </summary>
		public void DeleteAllServices()
		{
			services.Clear();
			channels.Clear();
			Save();
		}

		/// <summary>
		/// Writes the store back to its file.
		/// </summary>
		public void Save()
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement root = doc.CreateElement("MceStore");
			doc.AppendChild(root);

			XmlElement list = doc.CreateElement("Services");
			root.AppendChild(list);
			foreach (NativeService service in services)
			{
				XmlElement e = doc.CreateElement("Service");
				e.SetAttribute("Number", service.Number.ToString(CultureInfo.InvariantCulture));
				e.SetAttribute("Name", service.Name);
				e.SetAttribute("DisplayName", service.DisplayName);
				e.SetAttribute("IsBlocked", XmlConvert.ToString(service.IsBlocked));
				list.AppendChild(e);
			}

			list = doc.CreateElement("Channels");
			root.AppendChild(list);
			foreach (NativeChannel channel in channels)
			{
				XmlElement e = doc.CreateElement("Channel");
				e.SetAttribute("Number", channel.Number.ToString(CultureInfo.InvariantCulture));
				e.SetAttribute("Name", channel.Name);
				e.SetAttribute("DisplayName", channel.DisplayName);
				foreach (NativeService service in channel.Services)
				{
					XmlElement s = doc.CreateElement("Service");
					s.SetAttribute("Number", service.Number.ToString(CultureInfo.InvariantCulture));
					e.AppendChild(s);
				}
				list.AppendChild(e);
			}
			doc.Save(path);
		}
	}
}
