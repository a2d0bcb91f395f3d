using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Syretro.Mce.Services
{
	/// <summary>
	/// Ordered collection of services; the pages move services from one collection to another.
	/// </summary>
	public class GenericServiceCollection
	{
		private List<GenericService> services = new List<GenericService>();

		public GenericServiceCollection()
		{
		}

		#region list members
		public int Count
		{
			get { return services.Count; }
		}

		public GenericService this[int index]
		{
			get { return services[index]; }
		}

		public void Add(GenericService service)
		{
			services.Add(service);
		}

		public void Clear()
		{
			services.Clear();
		}

		/// <summary>
		/// Returns -1 for null and for an entry that the collection doesn't hold.
		/// </summary>
		public int IndexOf(object service)
		{
			return services.IndexOf(service as GenericService);
		}

		/// <summary>
		/// Returns the first entry with that name, or null.
		/// </summary>
		public GenericService FindByName(string name)
		{
			foreach (GenericService service in services)
			{
				if (service.Name == name) return service;
			}
			return null;
		}
		#endregion

		#region moving services
		/// <summary>
		/// Takes service out of this collection and inserts it into dest at index; an index past
		/// the end of dest appends it.
		/// </summary>
		public void MoveServiceTo(GenericService service, int index, GenericServiceCollection dest)
		{
			services.Remove(service);
			dest.services.Insert(Math.Min(index, dest.services.Count), service);

			OnChanged();
			dest.OnChanged();
		}

		/// <summary>
		/// Each entry with a name that other also holds is replaced by other's object, which other
		/// then loses, so a service stands in one of the two collections only.
		/// </summary>
		public void SynchronizeCollections(GenericServiceCollection other)
		{
			for (int i = 0; i < services.Count; i++)
			{
				if (services[i].Name.Length == 0) continue;

				GenericService service = other.FindByName(services[i].Name);
				if (service != null)
				{
					services[i] = service;
					other.services.Remove(service);
				}
			}
		}

		/// <summary>
		/// Called on both collections when a service moved from one to the other.
		/// </summary>
		protected virtual void OnChanged()
		{
		}
		#endregion

		#region files
		/// <summary>
		/// Writes the entries with Number, Name and DisplayName to an XML file.
		/// </summary>
		public void Serialize(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement root = doc.CreateElement("Services");
			doc.AppendChild(root);

			foreach (GenericService service in services)
			{
				XmlElement e = doc.CreateElement("Service");
				e.SetAttribute("Number", service.Number.ToString(CultureInfo.InvariantCulture));
				e.SetAttribute("Name", service.Name);
				e.SetAttribute("DisplayName", service.DisplayName);
				root.AppendChild(e);
			}
			doc.Save(path);
		}

		/// <summary>
		/// Replaces the content by the entries of a file that Serialize wrote; throws a
		/// FormatException for a file in another format.
		/// </summary>
		public void Deserialize(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			if (doc.DocumentElement.Name != "Services") throw new FormatException();

			List<GenericService> read = new List<GenericService>();
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e == null) continue;
				if (e.Name != "Service" || !e.HasAttribute("Name")) throw new FormatException();

				read.Add(new GenericService(Int32.Parse(e.GetAttribute("Number"), CultureInfo.InvariantCulture),
					e.GetAttribute("Name"), e.GetAttribute("DisplayName"), false));
			}
			services = read;
		}
		#endregion
	}
}
