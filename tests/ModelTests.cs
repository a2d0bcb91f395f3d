/*
 * Checks the model classes that the pages rely on: filtering, sorting and position of
 * GenericServiceView; moving, synchronizing and file round trips of GenericServiceCollection; the
 * exclusion list kept in the registry; block and reorder changes that MceServiceManager writes
 * into the store; and collapsing of task pane groups. Tests build small collections through the
 * Services helper. Those that touch the store or the registry run inside an App, which supplies a
 * fresh current directory with a copy of the sample store and an empty registry list, and puts
 * both back on Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Syretro.Mce.ExclusionLists;
using Syretro.Mce.mce2dvbs;
using Syretro.Mce.Services;
using Syretro.Mce.SnapIn;
using Xunit;
using SortOrder = Syretro.Mce.Services.SortOrder;

namespace Syretro.Mce.Tests
{
	/// <summary>
	/// The rules that the pages rest on: the view, the collections, the exclusion list in the
	/// registry, MCE's side and the task pane.
	/// </summary>
	public class ModelTests
	{
		/// <summary>
		/// Numbers run from 1 in argument order, and name and display name are the same string. A
		/// service is blocked just when its name starts with lowercase b, so Services("Arte",
		/// "bKiKA") gives 1 Arte unblocked and 2 bKiKA blocked.
		/// </summary>
		static GenericServiceCollection Services(params string[] names)
		{
			GenericServiceCollection list = new GenericServiceCollection();
			for (int i = 0; i < names.Length; i++)
				list.Add(new GenericService(i + 1, names[i], names[i], names[i].StartsWith("b")));
			return list;
		}

		static string[] Names(GenericService[] services)
		{
			return services.Select(s => s.DisplayName).ToArray();
		}

		static string[] Names(GenericServiceCollection services)
		{
			return Enumerable.Range(0, services.Count).Select(i => services[i].DisplayName).ToArray();
		}

		#region GenericServiceView
		[Fact]
		public void ViewFiltersByPartOfTheNameInAnyCaseAndByBlockedState()
		{
			GenericServiceView view = new GenericServiceView(Services("Arte", "bKiKA", "zdf", "bArd"));
			// AR matches Arte and bArd regardless of case; bKiKA and zdf contain no ar.
			view.DisplayNameFilter = "AR";
			Assert.Equal(new string[] { "Arte", "bArd" }, Names(view.ToArray()));

			// Both filters change within one BeginInit/EndInit pair; afterwards only the blocked
			// services remain, bKiKA and bArd in collection order.
			view.BeginInit();
			view.DisplayNameFilter = "";
			view.BlockedFilter = BlockFilter.ShowBlockedOnly;
			Assert.Equal(2, view.Count);
			view.EndInit();
			Assert.Equal(new string[] { "bKiKA", "bArd" }, Names(view.ToArray()));

			view.BlockedFilter = BlockFilter.ShowUnBlockedOnly;
			Assert.Equal(new string[] { "Arte", "zdf" }, Names(view.ToArray()));
		}

		[Fact]
		public void ViewSortsByOneKeyAtATimeAndNoSortKeepsTheOrderOfTheCollection()
		{
			GenericServiceView view = new GenericServiceView(Services("zdf", "Arte", "bKiKA"));
			// The numbers are zdf 1, Arte 2 and bKiKA 3, so descending gives 3, 2, 1.
			view.NumberSortOrder = SortOrder.SortDescending;
			Assert.Equal(new string[] { "bKiKA", "Arte", "zdf" }, Names(view.ToArray()));

			view.DisplayNameSortOrder = SortOrder.SortAscending;
			Assert.Equal(SortOrder.NoSort, view.NumberSortOrder);
			Assert.Equal(new string[] { "Arte", "bKiKA", "zdf" }, Names(view.ToArray()));

			view.DisplayNameSortOrder = SortOrder.NoSort;
			Assert.Equal(new string[] { "zdf", "Arte", "bKiKA" }, Names(view.ToArray()));
		}

		[Fact]
		public void ViewPositionReadsBackWithinTheView()
		{
			GenericServiceView view = new GenericServiceView(Services("a", "b", "c"));
			// Out-of-range positions are clamped: 7 on three items reads 2, and a negative value
			// reads -1. When the filter leaves only a, position 2 falls back to 0.
			view.Position = 7;
			Assert.Equal(2, view.Position);
			view.Position = -5;
			Assert.Equal(-1, view.Position);
			view.Position = 2;
			view.DisplayNameFilter = "a";
			Assert.Equal(0, view.Position);
		}
		#endregion

		#region GenericServiceCollection
		[Fact]
		public void MoveServiceToAnIndexPastTheEndAppends()
		{
			GenericServiceCollection source = Services("a", "b");
			GenericServiceCollection dest = Services("x", "y");
			// Index Int32.MaxValue appends a after y; then b, now source[0], goes to index 1,
			// giving x, b, y, a.
			source.MoveServiceTo(source[0], Int32.MaxValue, dest);
			source.MoveServiceTo(source[0], 1, dest);
			Assert.Equal(0, source.Count);
			Assert.Equal(new string[] { "x", "b", "y", "a" }, Names(dest));
		}

		[Fact]
		public void SynchronizeTakesTheOtherListsServicesSoEachStandsInOneListOnly()
		{
			GenericServiceCollection mce = Services("a", "b", "c");
			GenericServiceCollection excluded = new GenericServiceCollection();
			excluded.Add(new GenericService(0, "c", "c", false));
			excluded.Add(new GenericService(0, "gone", "gone", false));
			excluded.Add(new GenericService(0, "", "", false));
			GenericService c = mce[2];

			// excluded takes mce's own c object in place of its copy, and c leaves mce; gone and
			// the empty name have no match and stay.
			excluded.SynchronizeCollections(mce);
			Assert.Same(c, excluded[0]);
			Assert.Equal(new string[] { "c", "gone", "" }, Names(excluded));
			Assert.Equal(new string[] { "a", "b" }, Names(mce));
		}

		[Fact]
		public void SerializedEntriesComeBackInOrderAndAnotherFormatThrows()
		{
			string file = Path.GetTempFileName();
			try
			{
				Services("zdf", "", "Arte").Serialize(file);
				GenericServiceCollection read = Services("old");
				// Deserialize replaces the existing entry old, and keeps the order, the empty
				// name, the numbers and the names.
				read.Deserialize(file);
				Assert.Equal(new string[] { "zdf", "", "Arte" }, Names(read));
				Assert.Equal(3, read[2].Number);
				Assert.Equal("Arte", read[2].Name);

				// Well-formed XML of another shape throws, just as plain text does.
				File.WriteAllText(file, "<MceStore><Services /></MceStore>");
				Assert.ThrowsAny<Exception>(() => read.Deserialize(file));
				File.WriteAllText(file, "kein XML");
				Assert.ThrowsAny<Exception>(() => read.Deserialize(file));
			}
			finally
			{
				File.Delete(file);
			}
		}
		#endregion

		[Fact]
		public void ExclusionListSavedToTheRegistryOpensAgainInOrder()
		{
			using (new App())
			{
				ExclusionListCollection mce = new ExclusionListCollection(Services("zdf", "", "arte"));
				ExclusionListCollection list = new ExclusionListCollection();
				list.Open();
				Assert.Equal(0, list.Count);
				Assert.False(list.HasChanged);

				// mce[2] is arte; after it moves, zdf is mce[0].
				mce.MoveServiceTo(mce[2], 0, list);
				mce.MoveServiceTo(mce[0], 1, list);
				Assert.True(list.HasChanged);
				list.Save();

				ExclusionListCollection read = new ExclusionListCollection();
				read.Open();
				Assert.Equal(new string[] { "arte", "zdf" }, Names(read));
			}
		}

		#region MceServiceManager
		[Fact]
		public void ABlockedServiceAndAReorderedLineupStandSoInTheStoreOnceSaved()
		{
			using (new App())
			{
				MceServiceManager manager = new MceServiceManager();
				// The change is marked by BlockedChanged and reaches MceStore.xml through
				// ChangeServiceState and Save.
				MceService arte = (MceService)manager.GetNativeServices().FindByName("arte");
				arte.IsBlocked = true;
				Assert.True(arte.BlockedChanged);
				manager.ChangeServiceState(true, new MceService[] { arte });
				manager.Save();

				GenericServiceCollection channels = manager.GetChannelCollection();
				GenericServiceCollection order = new GenericServiceCollection();
				// order holds 3sat then arte; ReorderChannels puts them first, and the lineup is
				// renumbered from 1.
				channels.MoveServiceTo(channels.FindByName("3sat"), 0, order);
				channels.MoveServiceTo(channels.FindByName("arte"), 1, order);
				manager.ReorderChannels(order);
				manager.Save();

				MceStore store = MceStore.Open();
				Assert.True(store.Services.Find(s => s.Name == "arte").IsBlocked);
				Assert.Equal(new string[] { "3sat", "arte", "ZDF", "Das Erste", "phoenix", "KiKA", "BR Fernsehen", "tagesschau24" },
					store.Channels.Select(c => c.Name).ToArray());
				Assert.Equal(Enumerable.Range(1, 8), store.Channels.Select(c => c.Number));
			}
		}

		[Fact]
		public void BlockingAChannelBlocksAllItsServicesAndAChannelWithoutServicesIsLeftAlone()
		{
			using (App app = new App())
			{
				// Adds a ninth channel with no Service elements to the copied store before the
				// manager reads it.
				File.WriteAllText(app.StorePath, File.ReadAllText(app.StorePath).Replace("</Channels>",
					"<Channel Number=\"9\" Name=\"Leer\" DisplayName=\"Leer\" /></Channels>"));
				MceServiceManager manager = new MceServiceManager();
				GenericServiceCollection channels = manager.GetChannelCollection();
				Assert.True(channels.FindByName("KiKA").IsBlocked);
				Assert.False(channels.FindByName("Leer").IsBlocked);

				// Blocking a channel blocks its services in the store, here Das Erste HD. Leer has
				// none, so it stays unblocked, and ZDF is untouched.
				manager.ChangeChannelState(true, new MceChannel[] { (MceChannel)channels.FindByName("Das Erste"), (MceChannel)channels.FindByName("Leer") });
				manager.Save();

				channels = new MceServiceManager().GetChannelCollection();
				Assert.True(channels.FindByName("Das Erste").IsBlocked);
				Assert.True(MceStore.Open().Services.Find(s => s.Name == "Das Erste HD").IsBlocked);
				Assert.False(channels.FindByName("Leer").IsBlocked);
				Assert.Empty(((MceChannel)channels.FindByName("Leer")).NativChannel.Services);
				Assert.False(channels.FindByName("ZDF").IsBlocked);
			}
		}
		#endregion

		[Fact]
		public void ClickingAGroupHeaderCollapsesAndExpandsItAndMovesTheGroupBelow()
		{
			using (Form form = new Form())
			{
				XPTaskPane pane = new XPTaskPane();
				XPTaskPaneGroup first = new XPTaskPaneGroup();
				XPTaskPaneGroup second = new XPTaskPaneGroup();
				first.Name = "first";
				second.Name = "second";
				first.SetBounds(8, 8, 144, 96);
				second.SetBounds(8, 112, 144, 96);
				pane.Controls.Add(first);
				pane.Controls.Add(second);
				form.Controls.Add(pane);
				form.Show();
				int changes = 0;
				first.GroupStateChanged += delegate { changes++; };
				// A left click at (20, 10), which hits the group's header, is raised through the
				// protected OnMouseUp.
				MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 20, 10, 0);

				App.Invoke(first, "OnMouseUp", click);
				Assert.Equal(GroupState.Collapsed, first.GroupState);
				// The group collapses to 24 px, so second moves up by 96 - 24 = 72, to a top of
				// 40.
				Assert.Equal(24, first.Height);
				Assert.Equal(112 - 72, second.Top);

				App.Invoke(first, "OnMouseUp", click);
				Assert.Equal(GroupState.Expanded, first.GroupState);
				Assert.Equal(96, first.Height);
				Assert.Equal(112, second.Top);
				Assert.Equal(2, changes);
			}
		}
	}
}
