/*
 * These tests drive FormMain through the Ui helper. Each one opens the window, seeds the static
 * DataStore settings and hosts, triggers a menu item or marks a host dirty, then pumps messages
 * until the effect shows. A nested SMTP listener on loopback collects mail bodies so the alarm
 * mails can be counted and read. Dialogs are answered by timers that are registered before the
 * click, because PerformClick blocks inside the modal loop. Every test closes its form in finally,
 * since DataStore state carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using PingGraph2;
using Xunit;

namespace PingGraph2.Tests
{
	public class SettingsAndAlertsTests
	{
		/// <summary>
		/// An SMTP listener on this machine's port 25 that keeps the text of each message it is
		/// given.
		/// </summary>
		class SmtpListener : IDisposable
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 25);
			public List<string> Messages = new List<string>();

			public SmtpListener()
			{
				// Start throws SocketException if port 25 is already bound on this machine, so the
				// alarm test needs the port free.
				listener.Start();
				Thread thread = new Thread(Serve);
				thread.IsBackground = true;
				thread.Start();
			}

			/// <summary>
			/// Serves one client at a time and answers 250 to every command other than DATA and
			/// QUIT. Stop makes AcceptTcpClient throw, and the catches below end the thread
			/// quietly.
			/// </summary>
			void Serve()
			{
				try
				{
					while (true)
					{
						using (TcpClient client = listener.AcceptTcpClient())
						using (StreamReader reader = new StreamReader(client.GetStream()))
						using (StreamWriter writer = new StreamWriter(client.GetStream()))
						{
							// SMTP replies must end in CRLF. AutoFlush sends each reply at once,
							// so the client is never left waiting on a buffered greeting.
							writer.NewLine = "\r\n";
							writer.AutoFlush = true;
							writer.WriteLine("220 localhost");
							string line;
							while ((line = reader.ReadLine()) != null)
							{
								string command = line.ToUpperInvariant();
								if (command.StartsWith("DATA"))
								{
									writer.WriteLine("354 go on");
									string text = "";
									// The body runs up to a line holding only "."; its lines are
									// joined with "\n", and the dot line is dropped.
									while ((line = reader.ReadLine()) != null && line != ".")
									{
										text += line + "\n";
									}
									// Messages is filled here on the listener thread while Count
									// is read from the test thread, so both sides take this lock.
									lock (Messages)
									{
										Messages.Add(text);
									}
									writer.WriteLine("250 kept");
								}
								else if (command.StartsWith("QUIT"))
								{
									writer.WriteLine("221 bye");
									break;
								}
								else
								{
									writer.WriteLine("250 ok");
								}
							}
						}
					}
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			}

			public int Count
			{
				get { lock (Messages) { return Messages.Count; } }
			}

			public void Dispose()
			{
				listener.Stop();
			}
		}

		[Fact]
		public void AlarmsMailOncePerChange()
		{
			FormMain form = Ui.Open();
			try
			{
				using (SmtpListener smtp = new SmtpListener())
				{
					// Ui.Open resets the server to empty; pointing it at localhost sends alarm
					// mail to the listener above.
					DataStore.strServer = "localhost";
					HostElement host = Ui.AddIdleHost(form, "localhost", "watched");

					Ui.AddPing(host, DateTime.Now, -1, true);
					host.bDirty = true;
					Assert.True(Ui.Pump(() => smtp.Count == 1, 10000));
					Assert.Contains("localhost (Alias = watched)", smtp.Messages[0]);
					Assert.Contains("can not be reached", smtp.Messages[0]);

					Ui.AddPing(host, DateTime.Now, -1, true);
					host.bDirty = true;
					// Waits for the host to be processed, then the extra 500 ms gives a late
					// second mail time to arrive before the count is checked.
					Ui.Pump(() => !host.bDirty, 10000);
					Ui.Pump(() => false, 500);
					Assert.Equal(1, smtp.Count);

					// Over the warning threshold: the slow alarm, with the unreachable one off.
					DataStore.bEmailUnreachable = false;
					DataStore.bEmailThreshold = true;
					// An average one above the warning threshold is the smallest value that should
					// count as slow.
					Ui.AddPing(host, DateTime.Now, 5, false).fAveragePing = host.iWarningThreshold + 1;
					host.bDirty = true;
					Assert.True(Ui.Pump(() => smtp.Count == 2, 10000));
					Assert.Contains("warning ping time threshold", smtp.Messages[1]);
				}
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void ConfigurationReachesDataStoreOnOkOnly()
		{
			FormMain form = Ui.Open();
			int average = DataStore.Average;
			try
			{
				// PerformClick only returns once the modal dialog closes, so the answer has to be
				// queued first. Setting DialogResult closes the dialog.
				Ui.WhenShown<FormConfig>(config =>
				{
					config.numericUpDownAverage.Value = 7;
					config.numericUpDownPingTime.Value = 2000;
					config.textBoxServer.Text = "localhost";
					config.textBoxTo.Text = "to@localhost";
					config.checkBoxThreshold.Checked = true;
					config.checkBoxVerifyExit.Checked = false;
					config.radioButtonVRangeFixed.Checked = true;
					config.numericUpDownVRange.Value = 250;
					config.DialogResult = DialogResult.OK;
				});
				form.menuItemConfig.PerformClick();
				Assert.Equal(7, DataStore.Average);
				Assert.Equal(2000, DataStore.MaxPing);
				Assert.Equal("localhost", DataStore.strServer);
				Assert.Equal("to@localhost", DataStore.strTo);
				Assert.True(DataStore.bEmailThreshold);
				Assert.False(DataStore.bVerifyExit);
				Assert.False(DataStore.VRangeDynamic);
				Assert.Equal(250, DataStore.VRange);

				Ui.WhenShown<FormConfig>(config =>
				{
					config.numericUpDownAverage.Value = 9;
					// Cancel must discard the 9, so Average stays at 7.
					config.DialogResult = DialogResult.Cancel;
				});
				form.menuItemConfig.PerformClick();
				Assert.Equal(7, DataStore.Average);
			}
			finally
			{
				// MaxPing and strTo go back to fixed values rather than saved ones.
				DataStore.Average = average;
				DataStore.MaxPing = 5000;
				DataStore.strTo = "PingGraph@localhost";
				Ui.Close(form);
			}
		}

		[Fact]
		public void AMadeUpRegistrationCodeLeavesTheCopyUnregistered()
		{
			FormMain form = Ui.Open();
			try
			{
				Ui.WhenShown<FormAbout>(about =>
				{
					// The control is found by its name in the dialog's Controls collection.
					about.Controls["textBoxRegistration"].Text = "ABCDEFGHIJ0123456789";
					about.Close();
				});
				form.menuItemAbout.PerformClick();
				Assert.False(DataStore.Registered);
				Assert.Equal("", DataStore.RegCode);
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void AnUnregisteredCopyRefusesAThirdHost()
		{
			FormMain form = Ui.Open();
			try
			{
				Ui.AddIdleHost(form, "localhost", "first");
				Ui.AddIdleHost(form, "127.0.0.1", "second");
				bool told = false;
				// Accepts whichever dialog appears first. If FormNewEdit opens instead of a
				// message box, told stays false.
				Ui.WhenShown(open => Ui.IsMessageBox(open) || open is FormNewEdit, open =>
				{
					told = Ui.IsMessageBox(open);
					open.DialogResult = DialogResult.OK;
				});
				form.menuItemAdd.PerformClick();
				Assert.True(told);
				Assert.Equal(2, form.dataStore.hostArray.Count);
			}
			finally
			{
				Ui.Close(form);
			}
		}

		[Fact]
		public void SaveWritesNoHostsForAnUnregisteredCopy()
		{
			FormMain form = Ui.Open();
			string path = Application.CommonAppDataPath + @"\host.xml";
			// The file is deleted first so that one left by an earlier run cannot satisfy the
			// check below.
			File.Delete(path);
			try
			{
				Ui.AddIdleHost(form, "localhost", "kept");
				form.menuItemSave.PerformClick();
				Assert.False(File.Exists(path));
			}
			finally
			{
				Ui.Close(form);
			}
		}
	}
}
