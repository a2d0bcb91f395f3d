/*
 * Starts the Windows Forms application. It switches the working directory to the eHome folder
 * under the Windows directory when that folder exists, routes both unhandled-exception events to a
 * shared error dialog, and shows a splash form while the main form runs StartUp. It then hands the
 * main form to the message loop. ServiceManager creates one shared MceServiceManager on first
 * read. Error reports start with the product name and version, followed by the exception text.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

using Syretro.Mce.Services;
using Syretro.Mce.SnapIn;




namespace Syretro.Mce.UI
{
	public class AppRun
	{
		private AppRun()
		{
		}


		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Any failure while resolving or setting the directory is swallowed, and the start-up
			// directory stays in place.
			try
			{
				Environment.CurrentDirectory = GetMceDirectory();
			}
			catch{}
						
			// Both handlers are registered before any form exists, so exceptions thrown while the
			// main form starts up also reach ShowErrorMessage.
			System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);						
			
			Application.EnableVisualStyles();
			Application.DoEvents();

			frmSplash splash = new frmSplash();

			splash.Show();

			// Pumps pending messages so the splash form paints before the synchronous StartUp call
			// blocks the thread.
			Application.DoEvents();
			frmMain winMain = new frmMain();

			winMain.StartUp();

			splash.Close();

			Application.Run(winMain);
		
		}

		#region private member variables

		private static MceServiceManager _mceManager = null;
		#endregion

		
		public static MceServiceManager ServiceManager
		{
			get
			{
				if (_mceManager == null)
				{
					_mceManager = new MceServiceManager();
				}
				return _mceManager;
			}
		}


		public static void ShowErrorMessage(string msg, Exception ex)
		{
			frmError dlg = new frmError();

			dlg.ErrorMessage = msg;

			dlg.DetailError = programmVersion;

			if (ex != null)
			{
				dlg.DetailError += ex.ToString();
			}
			dlg.ShowDialog();
		}
		
		private static string programmVersion
		{
			get
			{
				return
					Application.ProductName + ", Version: " + Application.ProductVersion
					+ Environment.NewLine
					+ Environment.NewLine;
			}
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]    
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, int  wParam, int  lParam);
 
		private static string GetMceDirectory()
		{
			string mcePath = Environment.ExpandEnvironmentVariables("%WinDir%\\eHome");
			
			if (System.IO.Directory.Exists(mcePath))
				return mcePath;
			
			return Environment.CurrentDirectory;
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// If ExceptionObject is not an Exception, ex is null and the dialog shows only the
			// version header.
			Exception ex = e.ExceptionObject as Exception;

			if (!(ex is ThreadAbortException))
			{
				ShowErrorMessage("Unerwarteter Fehler.", ex);
			}
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ShowErrorMessage("Unerwarteter Fehler.", e.Exception);
		}

	}
}
