/*
 * Drives frmMain end to end, one user job per test: App starts the window on a store that begins
 * as a copy of the file at SamplePath. Each test then clicks links and command-bar buttons and
 * answers each dialog in the order it opens through App.Answer. The returned dialog texts let a
 * test count and read the prompts. Results are checked in the visible lists, in the store file at
 * StorePath and in the list that App.ReadList gives back. The using block disposes App after every
 * test.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Syretro.Mce.UI.Controls;
using Xunit;

namespace Syretro.Mce.Tests
{
	/// <summary>
	/// One test a job, run through frmMain and its pages as a user runs them.
	/// </summary>
	public class JobTests
	{
		[Fact]
		public void StartShowsTheExclusionListFilledFromMediaCenter()
		{
			using (App app = new App().Start())
			{
				// Nothing has been saved yet, so the right list starts empty while the left holds
				// all ten entries of the store, with Das Erste first.
				Assert.IsType<ctlExclusionList>(app.Page);
				Assert.Equal(10, app.Find<ListBox>("lstMceChannels").Items.Count);
				Assert.Equal("Das Erste", app.Find<ListBox>("lstMceChannels").Items[0].ToString());
				Assert.Empty(app.Find<ListBox>("lstExclusionList").Items);
			}
		}

		[Fact]
		public void LeavingAChangedPageAsksAndCancelStays()
		{
			using (App app = new App().Start())
			{
				App.Click(app.Find<Control>("lnkBlock"));
				Assert.IsType<ctlBlockServices>(app.Page);
				// Ticking a service marks the block page as changed, so leaving it raises exactly
				// one prompt.
				app.Find<ListView>("lstMceServices").Items[0].Checked = true;

				Assert.Single(App.Answer(() => App.Click(app.Find<Control>("lnkReorder")), DialogResult.Cancel));
				Assert.IsType<ctlBlockServices>(app.Page);

				// Cancel kept the page and its tick. No now leaves without saving, so the store
				// still matches the sample file byte for byte.
				App.Answer(() => App.Click(app.Find<Control>("lnkReorder")), DialogResult.No);
				Assert.IsType<ctlReorderServices>(app.Page);
				Assert.Equal(File.ReadAllText(App.SamplePath), File.ReadAllText(app.StorePath));

				App.Click(app.Find<Control>("lnkEpg"));
				Assert.IsType<ctlEpg>(app.Page);
				// A freshly opened page has nothing to save, so the command-bar save button starts
				// disabled.
				Assert.False(app.Main.SaveButton.IsEnabled);
			}
		}

		[Fact]
		public void MovedEntriesGoAfterTheSelectedTargetAndSaveToTheRegistry()
		{
			using (App app = new App().Start())
			{
				ListBox mce = app.Find<ListBox>("lstMceChannels");
				ListBox excluded = app.Find<ListBox>("lstExclusionList");
				// ZDF and arte move by double-click. Then 3sat moves while ZDF is selected on the
				// right, so 3sat lands right after ZDF and pushes arte down to give ZDF, 3sat,
				// arte. Ten entries minus three leaves seven.
				App.Select(mce, "ZDF", "arte");
				App.DoubleClick(mce);
				App.Select(mce, "3sat");
				App.Select(excluded, "ZDF");
				App.Click(app.Find<Control>("lnkLeftToRight"));
				Assert.Equal(new string[] { "ZDF", "3sat", "arte" }, App.Items(excluded));
				Assert.Equal(7, mce.Items.Count);

				// Saving raises one prompt that opens with the acceptance notice. Even with No as
				// the answer the list is already written, and the right list is unchanged.
				string prompt = Assert.Single(App.Answer(() => App.Click(app.Find<Control>("lnkSaveExclusionList")), DialogResult.No));
				Assert.StartsWith("InclusionList wurde übernommen.", prompt);
				Assert.Equal(new string[] { "ZDF", "3sat", "arte" }, App.ReadList());
				Assert.Equal(new string[] { "ZDF", "3sat", "arte" }, App.Items(excluded));
			}
		}

		[Fact]
		public void AnExportedListImportsAgainAndAnotherFormatIsRefused()
		{
			using (App app = new App().Start())
			{
				ListBox excluded = app.Find<ListBox>("lstExclusionList");
				string file = Path.Combine(app.Folder, "liste.xml");
				App.Select(app.Find<ListBox>("lstMceChannels"), "ZDF");
				App.DoubleClick(app.Find<ListBox>("lstMceChannels"));
				// The save-file dialog of the export is answered with a path inside the test
				// folder.
				App.Answer(() => App.Click(app.Find<Control>("lnkExport")), file);
				// Refresh answered with No drops the unsaved move, so the right list is empty and
				// the import has something to restore.
				App.Answer(() => app.Command("btnRefresh"), DialogResult.No);
				Assert.Empty(excluded.Items);

				App.Answer(() => App.Click(app.Find<Control>("lnkImport")), file);
				Assert.Equal(new string[] { "ZDF" }, App.Items(excluded));
				// An imported list counts as an unsaved change, so the save button turns on.
				Assert.True(app.Main.SaveButton.IsEnabled);

				// No answers the prompt about the pending import, then the store path answers the
				// file dialog. The store is not an exported list, so the format error shows and
				// the right list ends empty.
				Assert.Contains("Unbekanntes Format.", App.Answer(() => App.Click(app.Find<Control>("lnkImport")), DialogResult.No, app.StorePath));
				Assert.Empty(excluded.Items);
			}
		}

		[Fact]
		public void DeleteAllServicesEmptiesMediaCenterOnlyOnYes()
		{
			using (App app = new App().Start())
			{
				ListBox mce = app.Find<ListBox>("lstMceChannels");
				// No keeps all ten services in the left list.
				App.Answer(() => App.Click(app.Find<Control>("lnkDeleteServices")), DialogResult.No);
				Assert.Equal(10, mce.Items.Count);

				// unsaved moves are offered for saving first: Yes saves, No to the offer after it
				App.Select(mce, "ZDF");
				App.DoubleClick(mce);
				// The last Yes confirms the deletion: the saved list keeps ZDF, while the left
				// list and the store lose every service.
				App.Answer(() => App.Click(app.Find<Control>("lnkDeleteServices")), DialogResult.Yes, DialogResult.No, DialogResult.Yes);
				Assert.Equal(new string[] { "ZDF" }, App.ReadList());
				Assert.Empty(mce.Items);
				Assert.DoesNotContain("<Service ", File.ReadAllText(app.StorePath));
			}
		}

		[Fact]
		public void ATickedServiceIsBlockedInMediaCenterOnceSaved()
		{
			using (App app = new App().Start())
			{
				App.Click(app.Find<Control>("lnkBlock"));
				ListView list = app.Find<ListView>("lstMceServices");
				// Save stays disabled until a tick changes the page.
				Assert.False(app.Find<Control>("lnkSave").Enabled);
				list.Items[3].Checked = true;
				Assert.True(app.Find<Control>("lnkSave").Enabled);

				// Saving writes IsBlocked true for arte, the fourth item, keeps its tick and
				// disables Save again.
				App.Click(app.Find<Control>("lnkSave"));
				Assert.Contains("Name=\"arte\" DisplayName=\"arte\" IsBlocked=\"true\"", File.ReadAllText(app.StorePath));
				Assert.True(list.Items[3].Checked);
				Assert.False(app.Find<Control>("lnkSave").Enabled);
			}
		}

		[Fact]
		public void SavingTheOrderBlocksTheRestAndReordersTheLineup()
		{
			using (App app = new App().Start())
			{
				App.Click(app.Find<Control>("lnkReorder"));
				App.Select(app.Find<ListBox>("lstMceChannels"), "arte");
				// On the reorder page LeftButton moves the selected arte into the favourite order.
				app.Main.LeftButton.PerformClick();
				App.Click(app.Find<Control>("lnkBlock"));
				app.Main.SaveButton.PerformClick();

				// The saved lineup puts arte first and keeps the others in their former order,
				// numbered 1 to 8. arte stays unblocked and Das Erste HD is written as blocked.
				Assert.Equal(new string[] { "arte", "ZDF", "Das Erste", "phoenix", "KiKA", "3sat", "BR Fernsehen", "tagesschau24" },
					App.Items(app.Find<ListBox>("lstMceChannels")));
				string store = File.ReadAllText(app.StorePath);
				Assert.Contains("<Channel Number=\"1\" Name=\"arte\"", store);
				Assert.Contains("<Channel Number=\"8\" Name=\"tagesschau24\"", store);
				Assert.Contains("Name=\"arte\" DisplayName=\"arte\" IsBlocked=\"false\"", store);
				Assert.Contains("Name=\"Das Erste HD\" DisplayName=\"Das Erste HD\" IsBlocked=\"true\"", store);
			}
		}

		[Fact]
		public void AnExportedOrderImportsOntoTodaysChannelsAndAnotherFormatIsRefused()
		{
			using (App app = new App().Start())
			{
				App.Click(app.Find<Control>("lnkReorder"));
				ListBox order = app.Find<ListBox>("lstFavoritOrder");
				string file = Path.Combine(app.Folder, "sortierung.xml");
				App.Select(app.Find<ListBox>("lstMceChannels"), "3sat", "arte");
				App.DoubleClick(app.Find<ListBox>("lstMceChannels"));
				App.Answer(() => App.Click(app.Find<Control>("lnkExport")), file);
				// Refresh with No discards the new order, so the import has to restore it.
				App.Answer(() => app.Command("btnRefresh"), DialogResult.No);
				Assert.Empty(order.Items);

				App.Answer(() => App.Click(app.Find<Control>("lnkImport")), file);
				// The imported order is arte then 3sat, and both leave the left list: eight minus
				// two gives six.
				Assert.Equal(new string[] { "arte", "3sat" }, App.Items(order));
				Assert.Equal(6, app.Find<ListBox>("lstMceChannels").Items.Count);

				Assert.Contains("Unbekanntes Format.", App.Answer(() => App.Click(app.Find<Control>("lnkImport")), DialogResult.No, app.StorePath));
				Assert.Empty(order.Items);
			}
		}

		[Fact]
		public void CommandBarMovesSavesReloadsAndShowsHelp()
		{
			using (App app = new App().Start())
			{
				ListBox mce = app.Find<ListBox>("lstMceChannels");
				ListBox excluded = app.Find<ListBox>("lstExclusionList");
				App.Select(mce, "ZDF", "phoenix");
				app.Main.LeftButton.PerformClick();
				App.Select(excluded, "phoenix");
				app.Main.RightButton.PerformClick();
				Assert.Equal(new string[] { "ZDF" }, App.Items(excluded));

				// With No the save still writes the list, which now holds only ZDF after phoenix
				// was moved back.
				App.Answer(() => app.Main.SaveButton.PerformClick(), DialogResult.No);
				Assert.Equal(new string[] { "ZDF" }, App.ReadList());

				// The store is renamed behind the window. Refresh raises no prompt because nothing
				// is unsaved, and it reloads the renamed last entry.
				File.WriteAllText(app.StorePath, File.ReadAllText(app.StorePath).Replace("\"tagesschau24\"", "\"tagesschau 24\""));
				app.Command("btnRefresh");
				Assert.Equal("tagesschau 24", mce.Items[mce.Items.Count - 1].ToString());

				string shown = Path.Combine(app.Folder, "help.txt");
				string viewer = Path.Combine(app.Folder, "viewer.sh");
				// The script writes its first argument into help.txt. MONO_HELP_VIEWER points at
				// it, so the test can read which topic the help command opened.
				File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + shown + "\n");
				System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
				Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
				app.Command("btnHelp");
				// The viewer runs in its own process, so the test polls up to 50 times at 100 ms
				// each, five seconds in all, until help.txt has content.
				for (int i = 0; i < 50 && (!File.Exists(shown) || new FileInfo(shown).Length == 0); i++) System.Threading.Thread.Sleep(100);
				string topic = File.ReadAllText(shown).Trim();
				// The exclusion page opens 03_ExclusionList.htm beside the application, and that
				// file must exist in the output folder.
				Assert.Equal(Path.Combine(Application.StartupPath, "03_ExclusionList.htm"), topic);
				Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "03_ExclusionList.htm")));
			}
		}

		[Fact]
		public void NoStoreToReadShowsTheErrorDialog()
		{
			// App(false) is not started here, so Start itself runs inside App.Answer, and the
			// single error dialog is answered with no argument.
			using (App app = new App(false))
			{
				string error = Assert.Single(App.Answer(() => app.Start()));
				Assert.StartsWith("Die Applikation konnte auf MCE nicht zugreifen.", error);
				// The error text carries the application name, its version and the exception type.
				Assert.Contains("mce2dvbs, Version: 1.0.0", error);
				Assert.Contains("FileNotFoundException", error);
			}
		}

		[Fact]
		public void ClosingWithUnsavedChangesAsksAndCancelKeepsTheWindow()
		{
			using (App app = new App().Start())
			{
				App.Select(app.Find<ListBox>("lstMceChannels"), "ZDF");
				App.DoubleClick(app.Find<ListBox>("lstMceChannels"));

				// Cancel on the close prompt keeps the window visible. No closes it without
				// saving, so ReadList gives null.
				Assert.Single(App.Answer(() => app.Main.Close(), DialogResult.Cancel));
				Assert.True(app.Main.Visible);
				App.Answer(() => app.Main.Close(), DialogResult.No);
				Assert.False(app.Main.Visible);
				Assert.Null(App.ReadList());
			}
		}
	}
}
