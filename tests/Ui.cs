using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Syretro.Mce.UI;
using Syretro.Mce.UI.Controls;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Syretro.Mce.Tests
{
	/// <summary>
	/// The program as a user starts it: a copy of the sample store in a new current directory, an
	/// empty exclusion list in the registry, and frmMain started up and shown.
	/// </summary>
	sealed class App : IDisposable
	{
		const string KEY = @"SOFTWARE\mce2dvbs";

		public frmMain Main;
		public readonly string Folder;
		readonly string oldDirectory = Environment.CurrentDirectory;
		readonly object oldList;

		public App() : this(true)
		{
		}

		public App(bool withStore)
		{
			Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Folder);
			if (withStore) File.Copy(SamplePath, StorePath);
			Environment.CurrentDirectory = Folder;
			// Mono's file dialogs open on the desktop folder, which a test machine may lack
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.GetTempPath());

			oldList = ReadList();
			WriteList(null);

			// each test starts with new pages
			foreach (Type page in new Type[] { typeof(ctlExclusionList), typeof(ctlBlockServices), typeof(ctlReorderServices), typeof(ctlEpg) })
				CtlManager.RegisterNewControl(page, null);
		}

		/// <summary>Runs StartUp and shows the window, as AppRun does.</summary>
		public App Start()
		{
			Main = new frmMain();
			Main.StartUp();
			Main.Show();
			Application.DoEvents();
			return this;
		}

		public static string SamplePath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MceStore.xml"); }
		}

		public string StorePath
		{
			get { return Path.Combine(Folder, "MceStore.xml"); }
		}

		public Control Page
		{
			get { return Find<Panel>("pnlPage").Controls[0]; }
		}

		public T Find<T>(string name) where T : Control
		{
			return (T)Main.Controls.Find(name, true)[0];
		}

		public static string[] ReadList()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY))
				return (key == null) ? null : key.GetValue("ExclusionList") as string[];
		}

		public static void WriteList(object value)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY))
			{
				if (value == null) key.DeleteValue("ExclusionList", false);
				else key.SetValue("ExclusionList", value, RegistryValueKind.MultiString);
			}
		}

		public void Dispose()
		{
			if (Main != null) Main.Dispose();
			Environment.CurrentDirectory = oldDirectory;
			WriteList(oldList);
			Directory.Delete(Folder, true);
		}

		#region user actions
		/// <summary>A click with the mouse: Click, and LinkClicked on a link.</summary>
		public static void Click(Control control)
		{
			Invoke(control, "OnClick", EventArgs.Empty);
			LinkLabel link = control as LinkLabel;
			if (link != null) Invoke(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
			Application.DoEvents();
		}

		/// <summary>Clicks a button of the command bar.</summary>
		public void Command(string name)
		{
			Find<ToolStrip>("cmdBar").Items[name].PerformClick();
			Application.DoEvents();
		}

		public static void DoubleClick(Control control)
		{
			Invoke(control, "OnDoubleClick", EventArgs.Empty);
		}

		public static void Select(ListBox list, params string[] names)
		{
			list.ClearSelected();
			foreach (string name in names) list.SetSelected(list.FindStringExact(name), true);
		}

		public static string[] Items(ListBox list)
		{
			string[] items = new string[list.Items.Count];
			for (int i = 0; i < items.Length; i++) items[i] = list.Items[i].ToString();
			return items;
		}

		/// <summary>Raises an event of control through its protected On method.</summary>
		public static void Invoke(Control control, string method, EventArgs e)
		{
			control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
		}
		#endregion

		#region answering
		/// <summary>
		/// Runs action and answers the message boxes (with a DialogResult), file dialogs (with a
		/// path) and error dialogs that it opens, in order; returns their messages.
		/// </summary>
		public static List<string> Answer(Action action, params object[] replies)
		{
			List<string> messages = new List<string>();
			Queue<object> queue = new Queue<object>(replies);
			List<Form> answered = new List<Form>();
			Dictionary<Form, string> files = new Dictionary<Form, string>();
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form[] forms = new Form[Application.OpenForms.Count];
				((ICollection)Application.OpenForms).CopyTo(forms, 0);
				bool boxOpen = false;
				foreach (Form form in forms)
				{
					if (answered.Contains(form) || !form.Visible) continue;
					string type = form.GetType().Name;
					if (type == "frmError")
					{
						answered.Add(form);
						messages.Add(((frmError)form).ErrorMessage + Environment.NewLine + ((frmError)form).DetailError);
						form.DialogResult = DialogResult.OK;
					}
					else if (type == "MessageBoxForm")
					{
						answered.Add(form);
						boxOpen = true;
						messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
						// a box without a reply of its own, such as a notice of Mono's file dialog, gets OK
						form.DialogResult = (queue.Count > 0 && queue.Peek() is DialogResult) ? (DialogResult)queue.Dequeue() : DialogResult.OK;
					}
				}
				foreach (Form form in forms)
				{
					if (boxOpen || !form.Visible || form.GetType().Name != "DialogForm") continue;
					if (!files.ContainsKey(form))
					{
						messages.Add("file dialog");
						files[form] = (string)queue.Dequeue();
					}
					// until the dialog takes it, as it may still be setting itself up; after the tick,
					// so that the timer answers the boxes that the dialog opens
					string path = files[form];
					form.BeginInvoke(new MethodInvoker(delegate { AnswerFileDialog(form, path); }));
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			return messages;
		}

		static void AnswerFileDialog(Form form, string path)
		{
			foreach (Control control in form.Controls)
			{
				ComboBox box = control as ComboBox;
				if (box != null && box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown) box.Text = path;
			}
			foreach (Control control in form.Controls)
			{
				Button button = control as Button;
				if (button != null && (button.Text == "Open" || button.Text == "Save")) button.PerformClick();
			}
		}
		#endregion
	}
}
