/*
 * Checks the rules each page keeps through frmMain, one rule per test, with the same App helper
 * JobTests uses. Some tests edit the store or the registry values file before or during a run to
 * set up a case. They rely on App.Answer returning the texts of the dialogs it answered, in order.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Syretro.Mce.UI.Controls;
using Xunit;

namespace Syretro.Mce.Tests
{
	/// <summary>
	/// The rules of the pages, run through frmMain.
	/// </summary>
	public class PageTests
	{
		[Fact]
		public void AllBlockedServicesMoveIntoTheExclusionListAndCanBeSaved()
		{
			using (App app = new App().Start())
			{
				App.Click(app.Find<Control>("lnkAllBlocked"));
				// KiKA and BR Fernsehen are the blocked services in the store. Moving them leaves
				// eight of ten and enables both save controls.
				Assert.Equal(new string[] { "KiKA", "BR Fernsehen" }, App.Items(app.Find<ListBox>("lstExclusionList")));
				Assert.Equal(8, app.Find<ListBox>("lstMceChannels").Items.Count);
				Assert.True(app.Find<Control>("lnkSaveExclusionList").Enabled);
				Assert.True(app.Main.SaveButton.IsEnabled);
			}
		}

		[Fact]
		public void ServicesNotConfiguredInMediaCenterAreNotMoved()
		{
			using (App app = new App().Start())
			{
				ListBox mce = app.Find<ListBox>("lstMceChannels");
				App.Select(mce, "Dienst 8 (nicht konfiguriert)", "ZDF");
				// Of the two selected, only ZDF moves. The unconfigured service stays, and the one
				// notice is answered with OK.
				string notice = Assert.Single(App.Answer(() => App.DoubleClick(mce), DialogResult.OK));
				Assert.Equal("Nicht konfigurierte Dienste können nicht verschoben werden.", notice);
				Assert.Equal(new string[] { "ZDF" }, App.Items(app.Find<ListBox>("lstExclusionList")));
				Assert.Contains("Dienst 8 (nicht konfiguriert)", App.Items(mce));
			}
		}

		[Fact]
		public void TheExclusionListsFilterSortAndReverseTheSelection()
		{
			using (App app = new App().Start())
			{
				ListBox mce = app.Find<ListBox>("lstMceChannels");
				// The filter ignores case: DAS matches both Das Erste entries.
				app.Find<TextBox>("txtFilterMce").Text = "DAS";
				Assert.Equal(new string[] { "Das Erste", "Das Erste HD" }, App.Items(mce));

				app.Find<TextBox>("txtFilterMce").Text = "";
				app.Find<RadioButton>("optAscMce").Checked = true;
				Assert.Equal("3sat", App.Items(mce).First());
				Assert.Equal("ZDF", App.Items(mce).Last());

				App.Select(mce, "ZDF");
				// Reversing with one of ten selected leaves the other nine selected and ZDF
				// unselected.
				App.Click(app.Find<Control>("lnkLeftReverse"));
				Assert.Equal(9, mce.SelectedItems.Count);
				Assert.False(mce.GetSelected(mce.FindStringExact("ZDF")));
			}
		}

		[Fact]
		public void ASavedExclusionListShowsOnTheRightWithTheServicesOfMediaCenter()
		{
			using (App app = new App())
			{
				// The list is written before Start, so it loads at start. An unknown name still
				// shows on the right, ZDF leaves the left list and nothing counts as changed.
				App.WriteList(new string[] { "ZDF", "Gibt es nicht" });
				app.Start();
				Assert.Equal(new string[] { "ZDF", "Gibt es nicht" }, App.Items(app.Find<ListBox>("lstExclusionList")));
				Assert.DoesNotContain("ZDF", App.Items(app.Find<ListBox>("lstMceChannels")));
				Assert.False(app.Main.SaveButton.IsEnabled);
			}
		}

		[Fact]
		public void TheBlockListFiltersSortsByColumnAndTicksAllOrNone()
		{
			using (App app = new App().Start())
			{
				App.Click(app.Find<Control>("lnkBlock"));
				ListView list = app.Find<ListView>("lstMceServices");
				app.Find<RadioButton>("optBlockedOnly").Checked = true;
				// An item's Text is the service number. Blocked-only shows 5 and 7, and
				// unblocked-only shows the other eight.
				Assert.Equal(new string[] { "5", "7" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
				app.Find<RadioButton>("optUnBlockedOnly").Checked = true;
				Assert.Equal(8, list.Items.Count);
				// Reversing ticks every unblocked item, and the unblocked-only filter then hides
				// them all.
				App.Click(app.Find<Control>("lnkLeftReverse"));
				Assert.Empty(list.Items);
				app.Find<RadioButton>("optShowAll").Checked = true;
				Assert.True(list.Items.Cast<ListViewItem>().All(i => i.Checked));

				// A second click on the same column flips the order, so names run from 3sat and
				// then from ZDF. Numbers clicked twice put 10 at the top.
				App.Invoke(list, "OnColumnClick", new ColumnClickEventArgs(1));
				Assert.Equal("3sat", list.Items[0].SubItems[1].Text);
				App.Invoke(list, "OnColumnClick", new ColumnClickEventArgs(1));
				Assert.Equal("ZDF", list.Items[0].SubItems[1].Text);
				App.Invoke(list, "OnColumnClick", new ColumnClickEventArgs(0));
				App.Invoke(list, "OnColumnClick", new ColumnClickEventArgs(0));
				Assert.Equal("10", list.Items[0].Text);

				App.Click(app.Find<Control>("lnkSelectAll"));
				Assert.True(list.Items.Cast<ListViewItem>().All(i => i.Checked));
				Assert.True(app.Main.SaveButton.IsEnabled);
				App.Click(app.Find<Control>("lnkDeselectAll"));
				Assert.True(list.Items.Cast<ListViewItem>().All(i => !i.Checked));
				// After deselecting everything, reversing ticks every item again.
				App.Click(app.Find<Control>("lnkLeftReverse"));
				Assert.True(list.Items.Cast<ListViewItem>().All(i => i.Checked));
			}
		}

		[Fact]
		public void AFailedSaveAtThePromptKeepsThePageAndItsChanges()
		{
			using (App app = new App().Start())
			{
				// the registry value of the exclusion list can't be written
				App.Select(app.Find<ListBox>("lstMceChannels"), "ZDF");
				App.DoubleClick(app.Find<ListBox>("lstMceChannels"));
				// values.xml is replaced by a directory of that name so the registry value can't
				// be written. The finally block removes it again.
				string values = "/etc/mono/registry/LocalMachine/software/mce2dvbs/values.xml";
				File.Delete(values);
				Directory.CreateDirectory(values);
				try
				{
					// Yes tries to save before leaving. The last dialog is the failure, and both
					// the page and its unsaved list stay.
					string error = App.Answer(() => App.Click(app.Find<Control>("lnkReorder")), DialogResult.Yes).Last();
					Assert.StartsWith("Speichern ist fehlgeschlagen.", error);
				}
				finally
				{
					Directory.Delete(values);
				}
				Assert.IsType<ctlExclusionList>(app.Page);
				Assert.Equal(new string[] { "ZDF" }, App.Items(app.Find<ListBox>("lstExclusionList")));

				// the store of Media Center can't be written
				App.Answer(() => App.Click(app.Find<Control>("lnkReorder")), DialogResult.No);
				App.Select(app.Find<ListBox>("lstMceChannels"), "arte");
				App.DoubleClick(app.Find<ListBox>("lstMceChannels"));
				File.Delete(app.StorePath);
				Directory.CreateDirectory(app.StorePath);
				// With the store replaced by a directory, two dialogs follow, the prompt and the
				// failure, and the favourite order keeps arte.
				Assert.Equal(2, App.Answer(() => app.Command("btnRefresh"), DialogResult.Yes).Count);
				Assert.Equal(new string[] { "arte" }, App.Items(app.Find<ListBox>("lstFavoritOrder")));

				// ticked services: the store can't be written either
				Directory.Delete(app.StorePath);
				File.Copy(App.SamplePath, app.StorePath);
				// No drops the reorder changes on the way to the EPG page.
				App.Answer(() => App.Click(app.Find<Control>("lnkEpg")), DialogResult.No);
				App.Click(app.Find<Control>("lnkBlock"));
				app.Find<ListView>("lstMceServices").Items[3].Checked = true;
				File.Delete(app.StorePath);
				Directory.CreateDirectory(app.StorePath);
				Assert.Equal(2, App.Answer(() => app.Command("btnRefresh"), DialogResult.Yes).Count);
				Assert.True(app.Find<ListView>("lstMceServices").Items[3].Checked);
			}
		}

		[Fact]
		public void AllNotBlockedMovesEveryChannelWithAnUnblockedServiceInItsOrder()
		{
			using (App app = new App())
			{
				// Blocking Das Erste HD before start leaves six channels with an unblocked
				// service, moved in lineup order. KiKA and BR Fernsehen stay on the left.
				File.WriteAllText(app.StorePath, File.ReadAllText(app.StorePath).Replace(
					"Name=\"Das Erste HD\" DisplayName=\"Das Erste HD\" IsBlocked=\"false\"", "Name=\"Das Erste HD\" DisplayName=\"Das Erste HD\" IsBlocked=\"true\""));
				app.Start();
				App.Click(app.Find<Control>("lnkReorder"));
				App.Click(app.Find<Control>("lnkAllNotBlocked"));
				Assert.Equal(new string[] { "ZDF", "Das Erste", "phoenix", "arte", "3sat", "tagesschau24" }, App.Items(app.Find<ListBox>("lstFavoritOrder")));
				Assert.Equal(new string[] { "KiKA", "BR Fernsehen" }, App.Items(app.Find<ListBox>("lstMceChannels")));
				Assert.True(app.Main.SaveButton.IsEnabled);
			}
		}
	}
}
