/*
 * Runs the main window. At load it reads the stored hosts and settings through DataStore, fills
 * the checkable host list, restores the window's size and minimized state, and starts a one-second
 * timer. Each tick takes the lock on DataStore's host array, queues due pings, refreshes the rows
 * of dirty hosts and sets their Down and Slow alarms, then repaints the graph panel, which
 * Graph.Draw fills under the same lock. Menu handlers add, edit and remove hosts through dialogs,
 * pick the time window and copy configuration into DataStore's static settings. The scroll bar
 * turns its position into a look-back delay, and closing saves state and data before it stops the
 * ping thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PingGraph2
{
	/// <summary>
	/// The main window: the host list above the graph, the time scroll bar under it, and the
	/// status bar that DataStore writes to.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created in the constructor and public so the tests can reach its host array; its static
		/// fields hold the settings this form reads and writes.
		/// </summary>
		public DataStore dataStore;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		public System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemFileSeparator;
		public System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemHost;
		public System.Windows.Forms.MenuItem menuItemAdd;
		public System.Windows.Forms.MenuItem menuItemEdit;
		public System.Windows.Forms.MenuItem menuItemRemove;
		public System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.MenuItem menuItem10Minutes;
		private System.Windows.Forms.MenuItem menuItem1Hour;
		private System.Windows.Forms.MenuItem menuItem1Day;
		private System.Windows.Forms.MenuItem menuItem1Week;
		private System.Windows.Forms.MenuItem menuItem1Month;
		private System.Windows.Forms.MenuItem menuItem1Year;
		private System.Windows.Forms.MenuItem menuItemTools;
		public System.Windows.Forms.MenuItem menuItemConfig;
		private System.Windows.Forms.MenuItem menuItemHelp;
		public System.Windows.Forms.MenuItem menuItemAbout;
		public System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel statusBarPanelStatus;
		public System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader columnHeaderHost;
		private System.Windows.Forms.ColumnHeader columnHeaderLast;
		private System.Windows.Forms.ColumnHeader columnHeaderAverage;
		private System.Windows.Forms.ColumnHeader columnHeaderMin;
		private System.Windows.Forms.ColumnHeader columnHeaderMax;
		private System.Windows.Forms.ColumnHeader columnHeaderLoss;
		private System.Windows.Forms.ColumnHeader columnHeaderBandwidth;
		public System.Windows.Forms.Panel panelGraph;
		/// <summary>
		/// Starts at its Maximum of 100, the live end; with LargeChange 1 the thumb can reach that
		/// end, and the far left looks ten whole windows back.
		/// </summary>
		public System.Windows.Forms.HScrollBar hScrollBarTime;
		/// <summary>
		/// A Windows Forms timer ticks on the UI thread every 1000 ms; it is started only at the
		/// end of load.
		/// </summary>
		private System.Windows.Forms.Timer timerUpdate;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The View menu's time windows, item for item; each falls in one of Graph's scale steps.
		/// </summary>
		static TimeSpan[] timeWindows = {
			TimeSpan.FromMinutes(10),
			TimeSpan.FromHours(1),
			TimeSpan.FromDays(1),
			TimeSpan.FromDays(7),
			TimeSpan.FromDays(30),
			TimeSpan.FromDays(365)
		};

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on its UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Runs the message loop until this form closes.
			Application.Run(new FormMain());
		}

		public FormMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The title comes from the assembly's product name, which the message box captions
			// below also use.
			this.Text = Application.ProductName;
			// Starts the ping thread, which runs until KillThread.
			dataStore = new DataStore();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container's components, timerUpdate among them, are released only when disposing
			// is true, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemFileSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemHost = new System.Windows.Forms.MenuItem();
			this.menuItemAdd = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemRemove = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItem10Minutes = new System.Windows.Forms.MenuItem();
			this.menuItem1Hour = new System.Windows.Forms.MenuItem();
			this.menuItem1Day = new System.Windows.Forms.MenuItem();
			this.menuItem1Week = new System.Windows.Forms.MenuItem();
			this.menuItem1Month = new System.Windows.Forms.MenuItem();
			this.menuItem1Year = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemConfig = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanelStatus = new System.Windows.Forms.StatusBarPanel();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderHost = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLast = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAverage = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMin = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMax = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLoss = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderBandwidth = new System.Windows.Forms.ColumnHeader();
			this.panelGraph = new System.Windows.Forms.Panel();
			this.hScrollBarTime = new System.Windows.Forms.HScrollBar();
			this.timerUpdate = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItemFile,
																					 this.menuItemHost,
																					 this.menuItemView,
																					 this.menuItemTools,
																					 this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemSave,
																						 this.menuItemFileSeparator,
																						 this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 0;
			this.menuItemSave.Text = "&Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemFileSeparator
			// 
			this.menuItemFileSeparator.Index = 1;
			this.menuItemFileSeparator.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 2;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemHost
			// 
			this.menuItemHost.Index = 1;
			this.menuItemHost.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemAdd,
																						 this.menuItemEdit,
																						 this.menuItemRemove});
			this.menuItemHost.Text = "&Host";
			// 
			// menuItemAdd
			// 
			this.menuItemAdd.Index = 0;
			this.menuItemAdd.Text = "&Add...";
			this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.Text = "&Edit...";
			this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
			// 
			// menuItemRemove
			// 
			this.menuItemRemove.Index = 2;
			this.menuItemRemove.Text = "&Remove";
			this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 2;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem10Minutes,
																						 this.menuItem1Hour,
																						 this.menuItem1Day,
																						 this.menuItem1Week,
																						 this.menuItem1Month,
																						 this.menuItem1Year});
			this.menuItemView.Text = "&View";
			// 
			// menuItem10Minutes
			// 
			this.menuItem10Minutes.Index = 0;
			this.menuItem10Minutes.RadioCheck = true;
			this.menuItem10Minutes.Text = "10 Minutes";
			this.menuItem10Minutes.Click += new System.EventHandler(this.menuItemTimeWindow_Click);
			// 
			// menuItem1Hour
			// 
			this.menuItem1Hour.Index = 1;
			this.menuItem1Hour.RadioCheck = true;
			this.menuItem1Hour.Text = "1 Hour";
			this.menuItem1Hour.Click += new System.EventHandler(this.menuItemTimeWindow_Click);
			// 
			// menuItem1Day
			// 
			this.menuItem1Day.Index = 2;
			this.menuItem1Day.RadioCheck = true;
			this.menuItem1Day.Text = "1 Day";
			this.menuItem1Day.Click += new System.EventHandler(this.menuItemTimeWindow_Click);
			// 
			// menuItem1Week
			// 
			this.menuItem1Week.Index = 3;
			this.menuItem1Week.RadioCheck = true;
			this.menuItem1Week.Text = "1 Week";
			this.menuItem1Week.Click += new System.EventHandler(this.menuItemTimeWindow_Click);
			// 
			// menuItem1Month
			// 
			this.menuItem1Month.Index = 4;
			this.menuItem1Month.RadioCheck = true;
			this.menuItem1Month.Text = "1 Month";
			this.menuItem1Month.Click += new System.EventHandler(this.menuItemTimeWindow_Click);
			// 
			// menuItem1Year
			// 
			this.menuItem1Year.Index = 5;
			this.menuItem1Year.RadioCheck = true;
			this.menuItem1Year.Text = "1 Year";
			this.menuItem1Year.Click += new System.EventHandler(this.menuItemTimeWindow_Click);
			// 
			// menuItemTools
			// 
			this.menuItemTools.Index = 3;
			this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemConfig});
			this.menuItemTools.Text = "&Tools";
			// 
			// menuItemConfig
			// 
			this.menuItemConfig.Index = 0;
			this.menuItemConfig.Text = "&Configuration...";
			this.menuItemConfig.Click += new System.EventHandler(this.menuItemConfig_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 4;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemAbout});
			this.menuItemHelp.Text = "&Help";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 0;
			this.menuItemAbout.Text = "&About...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 427);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.statusBarPanelStatus});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(632, 22);
			this.statusBar.TabIndex = 3;
			// 
			// statusBarPanelStatus
			// 
			this.statusBarPanelStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanelStatus.Text = "Ready";
			// 
			// listView
			// 
			this.listView.CheckBoxes = true;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeaderHost,
																					   this.columnHeaderLast,
																					   this.columnHeaderAverage,
																					   this.columnHeaderMin,
																					   this.columnHeaderMax,
																					   this.columnHeaderLoss,
																					   this.columnHeaderBandwidth});
			this.listView.Dock = System.Windows.Forms.DockStyle.Top;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(632, 120);
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_ItemChecked);
			// 
			// columnHeaderHost
			// 
			this.columnHeaderHost.Text = "Host";
			this.columnHeaderHost.Width = 160;
			// 
			// columnHeaderLast
			// 
			this.columnHeaderLast.Text = "Last";
			this.columnHeaderLast.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderAverage
			// 
			this.columnHeaderAverage.Text = "Average";
			this.columnHeaderAverage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderMin
			// 
			this.columnHeaderMin.Text = "Min";
			this.columnHeaderMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderMax
			// 
			this.columnHeaderMax.Text = "Max";
			this.columnHeaderMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderLoss
			// 
			this.columnHeaderLoss.Text = "Loss";
			this.columnHeaderLoss.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// columnHeaderBandwidth
			// 
			this.columnHeaderBandwidth.Text = "Bandwidth (KB/s)";
			this.columnHeaderBandwidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderBandwidth.Width = 110;
			// 
			// panelGraph
			// 
			this.panelGraph.BackColor = System.Drawing.SystemColors.Window;
			this.panelGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGraph.Location = new System.Drawing.Point(0, 120);
			this.panelGraph.Name = "panelGraph";
			this.panelGraph.Size = new System.Drawing.Size(632, 290);
			this.panelGraph.TabIndex = 1;
			this.panelGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.panelGraph_Paint);
			this.panelGraph.Resize += new System.EventHandler(this.panelGraph_Resize);
			// 
			// hScrollBarTime
			// 
			this.hScrollBarTime.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.hScrollBarTime.LargeChange = 1;
			this.hScrollBarTime.Location = new System.Drawing.Point(0, 410);
			this.hScrollBarTime.Maximum = 100;
			this.hScrollBarTime.Name = "hScrollBarTime";
			this.hScrollBarTime.Size = new System.Drawing.Size(632, 17);
			this.hScrollBarTime.TabIndex = 2;
			this.hScrollBarTime.Value = 100;
			this.hScrollBarTime.ValueChanged += new System.EventHandler(this.hScrollBarTime_ValueChanged);
			// 
			// timerUpdate
			// 
			this.timerUpdate.Interval = 1000;
			this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
			// 
			// FormMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(632, 449);
			this.Controls.Add(this.panelGraph);
			this.Controls.Add(this.hScrollBarTime);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.statusBar);
			this.Menu = this.mainMenu;
			this.Name = "FormMain";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
			this.Load += new System.EventHandler(this.FormMain_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void FormMain_Load(object sender, System.EventArgs e)
		{
			// Reading comes first because RebuildHosts fills listView from the host array that the
			// read has just loaded.
			dataStore.ReadDataStore(statusBar);
			dataStore.RebuildHosts(statusBar, listView);
			// If either stored dimension is zero or below, the designer's size stays.
			if (DataStore.windowWidth > 0 && DataStore.windowHeight > 0)
			{
				this.Size = new Size(DataStore.windowWidth, DataStore.windowHeight);
			}
			if (DataStore.bIconic)
			{
				this.WindowState = FormWindowState.Minimized;
			}
			// Ticks the View item that matches the loaded window; if the window matches none of
			// timeWindows, no item is ticked.
			CheckTimeWindow();
			// Started last, so the first tick sees the loaded hosts and their rows.
			timerUpdate.Start();
		}

		/// <summary>
		/// Stores the window's state and the data, then ends the ping thread, which never ends by
		/// itself and would keep the process alive.
		/// </summary>
		private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Exit only calls Close, so it passes through here too; answering No returns before
			// anything is stopped, so the timer and the thread keep running.
			if (DataStore.bVerifyExit && MessageBox.Show("Do you really want to exit?", Application.ProductName, MessageBoxButtons.YesNo) == DialogResult.No)
			{
				e.Cancel = true;
				return;
			}
			timerUpdate.Stop();
			DataStore.bIconic = (this.WindowState == FormWindowState.Minimized);
			// Size is stored only from the normal state, since a minimized or maximized window's
			// Width and Height are not its restored size.
			if (this.WindowState == FormWindowState.Normal)
			{
				DataStore.windowWidth = this.Width;
				DataStore.windowHeight = this.Height;
			}
			// The data is written before KillThread ends the ping thread.
			dataStore.WriteDataStore(statusBar);
			dataStore.KillThread();
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			dataStore.WriteDataStore(statusBar);
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void panelGraph_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The ping thread changes the ping lists under this lock.
			lock (dataStore.hostArray.SyncRoot)
			{
				Graph.Draw(panelGraph, listView, e);
			}
		}

		private void panelGraph_Resize(object sender, System.EventArgs e)
		{
			// A resize repaints only the newly exposed strip unless the whole panel is
			// invalidated, and Graph.Draw is handed the panel itself.
			panelGraph.Invalidate();
		}

		private void listView_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			// The check boxes choose which hosts are drawn, so any change redraws.
			panelGraph.Invalidate();
		}

		/// <summary>
		/// Queues the pings that are due, and shows each host that has a new result and hands it
		/// to the alarms, which mail once per change.
		/// </summary>
		private void timerUpdate_Tick(object sender, System.EventArgs e)
		{
			lock (dataStore.hostArray.SyncRoot)
			{
				foreach (HostElement host in dataStore.hostArray)
				{
					// Only active hosts get pings queued, but an inactive host's pending result is
					// still shown below.
					if (host.bActive)
					{
						host.TestForPing();
					}
					if (host.bDirty)
					{
						// Cleared before the rebuild, so each new result refreshes its row once.
						host.bDirty = false;
						host.RebuildHostStats(listView);
						// A host with no results yet keeps its alarm state.
						if (host.receivedPingInfo.Count > 0)
						{
							myPingInfo ping = (myPingInfo)host.receivedPingInfo[host.receivedPingInfo.Count - 1];
							if (DataStore.bEmailUnreachable)
							{
								// Only the newest result decides: a timeout sets Down, and any
								// answer clears it.
								host.Down = ping.bTimeout;
							}
							if (DataStore.bEmailThreshold)
							{
								// The average is truncated before the comparison: 120.7 becomes
								// 120, which with a threshold of 120 is not slow, while 121.0
								// would be.
								host.Slow = ((int)ping.fAveragePing) > host.iWarningThreshold;
							}
						}
					}
				}
			}
			// Repaints on every tick, so the live graph moves along each second even when no host
			// changed.
			panelGraph.Invalidate();
		}

		/// <summary>
		/// At the right end the graph is live; each step to the left looks a tenth of the time
		/// window further back.
		/// </summary>
		private void hScrollBarTime_ValueChanged(object sender, System.EventArgs e)
		{
			// Example: a 10-minute window holds 6,000,000,000 ticks, so a tenth is 1 minute; Value
			// 98 with Maximum 100 gives a delay of 2 minutes, and Value 100 gives zero.
			DataStore.timeDelay = new TimeSpan(DataStore.timeWindow.Ticks / 10 * (hScrollBarTime.Maximum - hScrollBarTime.Value));
			panelGraph.Invalidate();
		}

		private void menuItemTimeWindow_Click(object sender, System.EventArgs e)
		{
			// The item's position indexes timeWindows, so the View items and the array must stay
			// in the same order.
			DataStore.timeWindow = timeWindows[((MenuItem)sender).Index];
			CheckTimeWindow();
			// Keeps the scroll position's number of steps back in the new window.
			hScrollBarTime_ValueChanged(sender, e);
		}

		/// <summary>
		/// Radio-checks the item whose window equals the current one; TimeSpan equality is exact,
		/// so a window that is none of the six leaves every item unchecked.
		/// </summary>
		private void CheckTimeWindow()
		{
			foreach (MenuItem item in menuItemView.MenuItems)
			{
				item.Checked = (timeWindows[item.Index] == DataStore.timeWindow);
			}
		}

		private void menuItemAdd_Click(object sender, System.EventArgs e)
		{
			// More than two hosts is one of the benefits of registering that FormAbout lists.
			if (!DataStore.Registered && dataStore.hostArray.Count >= 2)
			{
				MessageBox.Show("An unregistered copy graphs at most 2 hosts. See Help, About to register.", "Unregistered");
				return;
			}
			FormNewEdit form = new FormNewEdit();
			// Shows the first step's description in place of the designer's placeholder.
			form.FrequencyInt = 0;
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				// AddHost takes only the name, alias and frequency; the dialog's other values are
				// set on the returned host before RebuildHosts shows it.
				HostElement host = dataStore.AddHost(statusBar, form.Hostname, form.Alias, form.Frequency);
				host.iWarningThreshold = form.Warning;
				host.iHistoryMin = form.HistoryMin;
				host.iHistoryMax = form.HistoryMax;
				host.iPingSize = form.PingSize;
				host.iPingMax = form.PingMax;
				host.bGraphed = true;
				dataStore.RebuildHosts(statusBar, listView);
			}
			// Disposed whether or not the dialog was confirmed, because a form shown with
			// ShowDialog is only hidden when it closes.
			form.Dispose();
		}

		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so the first selected item is the only one; with nothing
			// selected this item does nothing.
			if (listView.SelectedItems.Count == 0)
			{
				return;
			}
			// Each row carries its HostElement in Tag.
			HostElement host = (HostElement)listView.SelectedItems[0].Tag;
			FormNewEdit form = new FormNewEdit();
			// Hostname copies itself into Alias, so Alias comes after it.
			form.Hostname = host.Name;
			form.Alias = host.Alias;
			form.Frequency = host.frequency;
			form.Warning = host.iWarningThreshold;
			// Each of the pair is clamped to the other as it is set: Max first, then Min, then Max
			// again in case the first was raised to the dialog's default Min.
			form.HistoryMax = host.iHistoryMax;
			form.HistoryMin = host.iHistoryMin;
			form.HistoryMax = host.iHistoryMax;
			form.PingSize = host.iPingSize;
			form.PingMax = host.iPingMax;
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				// This is the lock that paint and tick use, so neither of them sees a host half
				// rewritten.
				lock (dataStore.hostArray.SyncRoot)
				{
					// The setter restarts the history only when the name changes.
					host.Name = form.Hostname;
					host.Alias = form.Alias;
					host.frequency = form.Frequency;
					host.iWarningThreshold = form.Warning;
					host.iHistoryMin = form.HistoryMin;
					host.iHistoryMax = form.HistoryMax;
					host.iPingSize = form.PingSize;
					host.iPingMax = form.PingMax;
				}
				dataStore.RebuildHosts(statusBar, listView);
			}
			form.Dispose();
		}

		private void menuItemRemove_Click(object sender, System.EventArgs e)
		{
			if (listView.SelectedItems.Count == 0)
			{
				return;
			}
			HostElement host = (HostElement)listView.SelectedItems[0].Tag;
			// RemoveHost takes the host by name; the list is then rebuilt so the row goes as well.
			dataStore.RemoveHost(statusBar, host.Name);
			dataStore.RebuildHosts(statusBar, listView);
		}

		private void menuItemConfig_Click(object sender, System.EventArgs e)
		{
			FormConfig form = new FormConfig();
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				// NumericUpDown values are decimals and are cast to int for the settings.
				DataStore.Average = (int)form.numericUpDownAverage.Value;
				DataStore.MaxPing = (int)form.numericUpDownPingTime.Value;
				// The date format is stored as the combo box's position, not its text.
				DataStore.DateFormat = form.comboBoxDateFormat.SelectedIndex;
				DataStore.colorPing = form.PingColor;
				DataStore.colorBandwidth = form.BandwidthColor;
				DataStore.strServer = form.textBoxServer.Text;
				DataStore.strTo = form.textBoxTo.Text;
				DataStore.strFrom = form.textBoxFrom.Text;
				DataStore.strSubject = form.textBoxSubject.Text;
				DataStore.bEmailThreshold = form.checkBoxThreshold.Checked;
				DataStore.bEmailUnreachable = form.checkBoxUnreachable.Checked;
				DataStore.bVerifyExit = form.checkBoxVerifyExit.Checked;
				DataStore.VRangeDynamic = form.radioButtonVRangeDynamic.Checked;
				DataStore.VRange = (int)form.numericUpDownVRange.Value;
				DataStore.VBRangeDynamic = form.radioButtonVBRangeDynamic.Checked;
				DataStore.VBRange = (int)form.numericUpDownVBRange.Value;
				// Colours and vertical ranges change the drawing, so the graph is repainted.
				panelGraph.Invalidate();
			}
			form.Dispose();
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			FormAbout form = new FormAbout();
			// Shown modally, and its result is ignored.
			form.ShowDialog(this);
			form.Dispose();
		}
	}
}
