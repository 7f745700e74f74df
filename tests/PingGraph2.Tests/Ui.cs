using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PingGraph2;

namespace PingGraph2.Tests
{
	/// <summary>
	/// Opens FormMain as Main does, pumps its messages, and answers the modal dialogs it shows.
	/// </summary>
	static class Ui
	{
		public static FormMain Open()
		{
			DataStore.timeWindow = TimeSpan.FromHours(1);
			DataStore.timeDelay = TimeSpan.Zero;
			DataStore.VRangeDynamic = true;
			DataStore.strServer = "";
			DataStore.bEmailUnreachable = true;
			DataStore.bEmailThreshold = false;
			FormMain form = new FormMain();
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Closes without the exit question; closing ends the form's ping thread.
		/// </summary>
		public static void Close(FormMain form)
		{
			DataStore.bVerifyExit = false;
			form.Close();
			Application.DoEvents();
		}

		public static bool Pump(Func<bool> until, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!until())
			{
				if (DateTime.Now > end)
				{
					return false;
				}
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>
		/// Calls answer on the first open form that match accepts, from inside the modal loop of
		/// whatever dialog the code under test shows.
		/// </summary>
		public static void WhenShown(Func<Form, bool> match, Action<Form> answer)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open.Visible && match(open))
					{
						timer.Stop();
						answer(open);
						return;
					}
				}
			};
			timer.Start();
		}

		public static void WhenShown<T>(Action<T> answer) where T : Form
		{
			WhenShown(open => open is T, open => answer((T)open));
		}

		public static bool IsMessageBox(Form open)
		{
			return open.GetType().Name == "MessageBoxForm";
		}

		public static HostElement AddIdleHost(FormMain form, string name, string alias)
		{
			HostElement host = form.dataStore.AddHost(form.statusBar, name, alias, TimeSpan.FromSeconds(5));
			host.bActive = false;
			host.bGraphed = true;
			form.dataStore.RebuildHosts(form.statusBar, form.listView);
			return host;
		}

		public static myPingInfo AddPing(HostElement host, DateTime sent, int milliseconds, bool timeout)
		{
			myPingInfo ping = new myPingInfo();
			ping.timeQueued = sent;
			ping.timeSent = sent;
			ping.timeReceived = sent.AddMilliseconds(milliseconds);
			ping.bTimeout = timeout;
			ping.fAverageBandwidth = -1;
			host.receivedPingInfo.Add(ping);
			return ping;
		}

		/// <summary>
		/// Paints the graph panel as the window does.
		/// </summary>
		public static Bitmap Paint(FormMain form)
		{
			Panel panel = form.panelGraph;
			Bitmap bitmap = new Bitmap(panel.Width, panel.Height);
			panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
			return bitmap;
		}
	}
}
