/*
 * Drives FormMain the way a user would. Real pings fill a host row, checked hosts are painted in
 * the ping colour, and the timeline draws its markers. The Host menu adds, edits and removes hosts
 * through FormNewEdit, and the View menu and scroll bar set the window and the delay. Exit asks
 * first and then ends the ping thread. Each test closes the form in finally.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PingGraph2;
using Xunit;

namespace PingGraph2.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void TimerFillsTheHostRowFromRealPings()
		{
			FormMain form = Ui.Open();
			try
			{
				// Five seconds is the dialog's lowest step, so results arrive well within the
				// 30-second waits below.
				form.dataStore.AddHost(form.statusBar, "localhost", "localhost", TimeSpan.FromSeconds(5));
				// A name that doesn't resolve never answers; its two lookup messages come first.
				Ui.WhenShown(Ui.IsMessageBox, first =>
				{
					first.DialogResult = DialogResult.OK;
					Ui.WhenShown(open => Ui.IsMessageBox(open) && open != first, second => second.DialogResult = DialogResult.OK);
				});
				form.dataStore.AddHost(form.statusBar, "nosuchhost.invalid", "down", TimeSpan.FromSeconds(5));
				form.dataStore.RebuildHosts(form.statusBar, form.listView);
				ListViewItem item = form.listView.Items[0];
				ListViewItem down = form.listView.Items[1];

				// Seven subitems are the host and its six figures; this waits up to 30 seconds for
				// an Average to appear.
				Assert.True(Ui.Pump(() => item.SubItems.Count == 7 && item.SubItems[2].Text != "", 30000));
				for (int column = 1; column <= 4; column++)
				{
					// Last, Average, Min and Max must each be a whole number above zero; a value
					// that is not a number fails in int.Parse.
					Assert.True(int.Parse(item.SubItems[column].Text) > 0, item.SubItems[column].Text);
				}
				Assert.Equal("0%", item.SubItems[5].Text);

				// With every ping lost there is no time to average: the row shows zeros.
				Assert.True(Ui.Pump(() => down.SubItems.Count == 7 && down.SubItems[5].Text != "", 30000));
				Assert.Equal(new string[] { "0", "0", "0", "0", "100%" },
					new string[] { down.SubItems[1].Text, down.SubItems[2].Text, down.SubItems[3].Text, down.SubItems[4].Text, down.SubItems[5].Text });
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void GraphPaintsCheckedHostsInThePingColour()
		{
			FormMain form = Ui.Open();
			try
			{
				// Pixels are matched on this exact ARGB value; it is reset to blue in finally
				// because the setting is static.
				DataStore.colorPing = Color.FromArgb(255, 200, 0, 100);
				HostElement host = Ui.AddIdleHost(form, "localhost", "graphed");
				// Ten pings one minute apart, from 10 minutes ago to 1 minute ago, with times 20
				// down to 11.
				for (int n = 10; n > 0; n--)
				{
					Ui.AddPing(host, DateTime.Now.AddMinutes(-n), 10 + n, false);
				}
				Assert.True(form.listView.Items[0].Checked);
				Assert.True(PingPixels(Ui.Paint(form)) > 0);

				// An unchecked host is not drawn at all.
				form.listView.Items[0].Checked = false;
				Assert.Equal(0, PingPixels(Ui.Paint(form)));
			}
			finally
			{
				DataStore.colorPing = Color.Blue;
				Ui.Close(form);
			}
		}

		[Fact]
		public void TimelineMarksEveryStepOfTheWindow()
		{
			FormMain form = Ui.Open();
			try
			{
				HostElement host = Ui.AddIdleHost(form, "localhost", "graphed");
				Ui.AddPing(host, DateTime.Now.AddMinutes(-2), 10, false);
				Ui.AddPing(host, DateTime.Now.AddMinutes(-1), 10, false);

				// A one-hour window has a marker every ten minutes: a black line down the chart.
				int markers = 0;
				using (Bitmap bitmap = Ui.Paint(form))
				{
					// Starts at x 80 to skip the labels; a column counts as a marker when more
					// than half of its pixels are black.
					for (int x = 80; x < bitmap.Width; x++)
					{
						int black = 0;
						for (int y = 0; y < bitmap.Height; y++)
						{
							if (bitmap.GetPixel(x, y).ToArgb() == Color.Black.ToArgb())
							{
								black++;
							}
						}
						if (black > bitmap.Height / 2)
						{
							markers++;
						}
					}
				}
				// An hour holds six ten-minute steps, and one more or one fewer is accepted.
				Assert.InRange(markers, 5, 7);
			}
			finally
			{
				Ui.Close(form);
			}
		}

		/// <summary>
		/// Counts the pixels in DataStore.colorPing right of the labels.
		/// </summary>
		static int PingPixels(Bitmap bitmap)
		{
			int count = 0;
			for (int x = 80; x < bitmap.Width; x++)
			{
				for (int y = 0; y < bitmap.Height; y++)
				{
					if (bitmap.GetPixel(x, y).ToArgb() == DataStore.colorPing.ToArgb())
					{
						count++;
					}
				}
			}
			// Disposes the bitmap it is given, so each call takes a fresh paint.
			bitmap.Dispose();
			return count;
		}

		[Fact]
		public void AddCopiesTheDialogsValuesIntoANewGraphedHost()
		{
			FormMain form = Ui.Open();
			try
			{
				// The handler fills every field and answers OK, so the dialog shown by Add returns
				// OK.
				Ui.WhenShown<FormNewEdit>(dialog =>
				{
					dialog.Hostname = "localhost";
					dialog.Alias = "loop";
					dialog.Frequency = TimeSpan.FromMinutes(1);
					dialog.Warning = 120;
					dialog.HistoryMin = 50;
					dialog.HistoryMax = 100;
					dialog.PingSize = 32;
					dialog.PingMax = 1024;
					dialog.DialogResult = DialogResult.OK;
				});
				form.menuItemAdd.PerformClick();

				// Assert.Single fails unless exactly one host was added, and it returns that host.
				HostElement host = (HostElement)Assert.Single(form.dataStore.hostArray);
				Assert.Equal("localhost", host.Name);
				Assert.Equal(TimeSpan.FromMinutes(1), host.frequency);
				Assert.Equal(new int[] { 120, 50, 100, 32, 1024 },
					new int[] { host.iWarningThreshold, host.iHistoryMin, host.iHistoryMax, host.iPingSize, host.iPingMax });
				Assert.True(host.bGraphed);
				// The row shows the alias, not the host name.
				Assert.Equal("loop", form.listView.Items[0].Text);
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void EditWritesBackTheDialogAndKeepsHistoryUnderTheSameName()
		{
			FormMain form = Ui.Open();
			try
			{
				HostElement host = Ui.AddIdleHost(form, "localhost", "before");
				host.iHistoryMin = 400;
				host.iHistoryMax = 500;
				Ui.AddPing(host, DateTime.Now, 5, false);

				form.menuItemEdit.PerformClick();	// nothing selected: no dialog
				form.listView.Items[0].Selected = true;
				Ui.WhenShown<FormNewEdit>(dialog =>
				{
					dialog.Alias = "after";
					dialog.Warning = 77;
					dialog.DialogResult = DialogResult.OK;
				});
				form.menuItemEdit.PerformClick();

				Assert.Equal("after", host.Alias);
				Assert.Equal(77, host.iWarningThreshold);
				// The history limits survive the round trip through the dialog's clamped pair, and
				// the single ping stays because the name did not change.
				Assert.Equal(400, host.iHistoryMin);
				Assert.Equal(500, host.iHistoryMax);
				Assert.Single(host.receivedPingInfo);
				Assert.Equal("after", form.listView.Items[0].Text);
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void RemoveDeletesOnlyTheSelectedHost()
		{
			FormMain form = Ui.Open();
			try
			{
				Ui.AddIdleHost(form, "localhost", "first");
				HostElement second = Ui.AddIdleHost(form, "127.0.0.1", "second");

				// With nothing selected, both hosts remain.
				form.menuItemRemove.PerformClick();
				Assert.Equal(2, form.dataStore.hostArray.Count);

				form.listView.Items[1].Selected = true;
				form.menuItemRemove.PerformClick();
				Assert.DoesNotContain(second, form.dataStore.hostArray.ToArray());
				Assert.Equal("first", Assert.Single(form.listView.Items.Cast<ListViewItem>()).Text);
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void ViewMenuSetsTheWindowAndTheScrollBarLooksBackInTenths()
		{
			FormMain form = Ui.Open();
			try
			{
				// The one-hour item starts checked.
				Assert.True(form.menuItemView.MenuItems[1].Checked);
				form.menuItemView.MenuItems[0].PerformClick();
				Assert.Equal(TimeSpan.FromMinutes(10), DataStore.timeWindow);
				Assert.True(form.menuItemView.MenuItems[0].Checked);
				Assert.False(form.menuItemView.MenuItems[1].Checked);

				// In the 10-minute window, two steps back is 2 minutes, and the right end is live.
				form.hScrollBarTime.Value = form.hScrollBarTime.Maximum - 2;
				Assert.Equal(TimeSpan.FromMinutes(2), DataStore.timeDelay);
				form.hScrollBarTime.Value = form.hScrollBarTime.Maximum;
				Assert.Equal(TimeSpan.Zero, DataStore.timeDelay);
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void ExitAsksFirstThenEndsThePingThread()
		{
			FormMain form = Ui.Open();
			// Reads DataStore's private thread field by reflection so that its life can be
			// checked.
			Thread thread = (Thread)typeof(DataStore).GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form.dataStore);
			try
			{
				DataStore.bVerifyExit = true;
				// Answering No cancels the close, so the form and the thread stay alive.
				Ui.WhenShown(Ui.IsMessageBox, box => box.DialogResult = DialogResult.No);
				form.menuItemExit.PerformClick();
				Assert.False(form.IsDisposed);
				Assert.True(thread.IsAlive);

				Ui.WhenShown(Ui.IsMessageBox, box => box.DialogResult = DialogResult.Yes);
				form.menuItemExit.PerformClick();
				// Answering Yes closes the form, and the thread must end within five seconds.
				Assert.True(thread.Join(5000));
			}
			finally
			{
				// After a confirmed exit the form is already disposed.
				if (!form.IsDisposed)
				{
					Ui.Close(form);
				}
			}
		}
	}
}
