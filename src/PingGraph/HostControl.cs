/*
 * Shows one network host as a live graph. A background worker sends alternating small and large
 * ICMP echo requests, and a completion callback handles each reply: it logs it, raises audio or
 * email alarms, appends it to the shared history in hostControlData and, for large replies,
 * derives a bandwidth estimate. Painting reads that same history under lockObject and draws the
 * grid, the ping line, the bandwidth line and the stat labels in that order, because the later
 * steps reuse the vertical scale the grid step computes. The scroll bar moves the view back from
 * the current time, SetTimeWindow sets the visible span, and settings and history persist together
 * as one XML file per host name.
 */
namespace PingGraph
{
    using PingGraph.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Media;
    using System.Net;
    using System.Net.Sockets;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Each instance owns its own worker, history and alarm state. Several can sit side by side in
    /// one parent, whose child order is written back to the saved host-name list.
    /// </summary>
    public class HostControl : UserControl
    {
        private Random r = new Random();
        /// <summary>
        /// Holds the per-host settings together with the recorded pings and bandwidth points.
        /// LoadData swaps in a whole new instance, and SaveData serializes this object as it
        /// stands.
        /// </summary>
        protected HostControlData hostControlData = new HostControlData();
        /// <summary>
        /// Width of the visible span: 60 minutes until SetTimeWindow changes it.
        /// </summary>
        private TimeSpan timeWindow = new TimeSpan(0, 60, 0);
        /// <summary>
        /// Major and minor tick spacing. These starting values are overwritten by
        /// SetUpTimeDividerDistance on every paint that has data.
        /// </summary>
        private TimeSpan timeDivider = new TimeSpan(0, 0, 10);
        private TimeSpan timeSubDivider = new TimeSpan(0, 0, 1);
        /// <summary>
        /// Left end of the scrollable range. Each reply sets it to the oldest kept ping, but no
        /// later than ten minutes ago, so after any reply the range covers at least ten minutes.
        /// Until the first reply it sits one day back.
        /// </summary>
        private DateTime earliestData = DateTime.Now - TimeSpan.FromDays(1);
        /// <summary>
        /// Tick label format, chosen in SetUpTimeDividerDistance alongside the spacing.
        /// </summary>
        private string dateFormat = "";
        /// <summary>
        /// How far the right edge of the view lags the current time, where zero means live data.
        /// Only hScrollBarTime_Scroll and AdjustTimeScrollSize set it.
        /// </summary>
        private TimeSpan righthandOffset = new TimeSpan(0, 0, 0);
        private Font graphFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Pixels kept clear on the left for axis labels. Millisecond labels start at x 0 and
        /// kbyte/sec labels at x 40.
        /// </summary>
        private int graphEdgeBuffer = 110;
        /// <summary>
        /// Pixels kept clear at the top, where the time labels are drawn at y 2.
        /// </summary>
        private int graphTopBuffer = 30;
        /// <summary>
        /// Vertical scale of the ping graph. PaintBackground computes it, and PaintPingData and
        /// PaintBandwidthData reuse it in the same paint.
        /// </summary>
        private int maxMilliseconds = 0;
        private double maxBandwidth;
        /// <summary>
        /// Sample count used both by the stat labels and by the bandwidth averaging, which keeps
        /// half of it.
        /// </summary>
        private int averagingWindowSize = 10;
        /// <summary>
        /// Gridline spacing in milliseconds. PaintBandwidthData reuses it so its kbyte/sec labels
        /// sit on the same lines.
        /// </summary>
        private int millisecStepRate;
        /// <summary>
        /// The worker loop polls this on each pass, and the completion callback checks it first.
        /// </summary>
        private bool shutdown;
        /// <summary>
        /// Set when an alarm email has gone out and cleared by the next good small reply, so one
        /// email is sent per run of bad replies.
        /// </summary>
        private bool alarmActive;
        private bool debugStartup = false;
        /// <summary>
        /// Guards hostControlData's lists and the data file, because reply callbacks add entries
        /// while painting and saving read them.
        /// </summary>
        private object lockObject = new object();
        /// <summary>
        /// Separate lock for log-file appends, so logging doesn't wait on painting or saving.
        /// </summary>
        private object logLockObject = new object();
        /// <summary>
        /// Count of consecutive over-threshold small replies, compared with EmailErrorCount.
        /// </summary>
        private int errorCount;
        /// <summary>
        /// Scratch lists for the bandwidth estimate, filled and cleared inside one locked block of
        /// ping_PingCompleted.
        /// </summary>
        private List<int> smallPings = new List<int>();
        private List<int> largePings = new List<int>();

        private IContainer components;
        private PictureBox pictureBoxGraph;
        private HScrollBar hScrollBarTime;
        private BackgroundWorker backgroundWorkerPingProcessor;
        private TableLayoutPanel tableLayoutPanelHeader;
        private Label labelHostName;
        private Label labelKBPerSecond;
        private Label labelLossPercent;
        private Label labelMaximum;
        private Label labelMinimum;
        private Label labelAverage;
        private Label labelLast;
        private ContextMenuStrip contextMenuStripEditHost;
        private ToolStripMenuItem editTargetSettingsToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem moveUpToolStripMenuItem;
        private ToolStripMenuItem moveDownToolStripMenuItem;
        private HelpProvider helpProviderHostControl;

        protected int GraphUsableWidth
        {
            // Width to the right of the left label margin.
            get { return (this.pictureBoxGraph.ClientRectangle.Width - this.graphEdgeBuffer); }
        }

        protected int GraphUsableHeight
        {
            // Height below the top margin. Every vertical scale maps a value onto this many
            // pixels, measured up from the bottom edge.
            get { return (this.pictureBoxGraph.ClientRectangle.Height - this.graphTopBuffer); }
        }

        public bool Shutdown
        {
            // Write-only. Once it is true, the worker stops after its current sleep and later
            // replies are dropped.
            set { this.shutdown = value; }
        }

        public string HostName
        {
            get { return this.hostControlData.hostName; }
            // Setting the name also resets the alias to it, so any alias must be applied
            // afterwards, as the host-name constructor does.
            set { this.hostControlData.hostName = value; this.hostControlData.hostAlias = value; }
        }

        public string HostAlias
        {
            get { return this.hostControlData.hostAlias; }
            set
            {
                this.hostControlData.hostAlias = value;
                // Keeps the visible name label in step with the stored alias.
                this.labelHostName.Text = this.hostControlData.hostAlias;
            }
        }

        public TimeSpan PingFrequency
        {
            get { return this.hostControlData.pingFrequency; }
            set { this.hostControlData.pingFrequency = value; }
        }

        public bool LoggingActive
        {
            get { return this.hostControlData.loggingActive; }
            set { this.hostControlData.loggingActive = value; }
        }

        public string LoggingFilename
        {
            get { return this.hostControlData.logFileName; }
        }

        public string DataFileName
        {
            // Built from HostName, so a host finds its file again only while its name stays the
            // same. LoadData builds the same path.
            get { return Application.CommonAppDataPath + "\\" + this.HostName + ".xml"; }
        }

        public int AlarmThreshold
        {
            get { return this.hostControlData.alarmThreshold; }
            set { this.hostControlData.alarmThreshold = value; }
        }

        public bool UseAudioAlarm
        {
            get { return this.hostControlData.useAudioAlarm; }
            set { this.hostControlData.useAudioAlarm = value; }
        }

        public string AudioAlarmFilename
        {
            get { return this.hostControlData.audioAlarmFilename; }
            set { this.hostControlData.audioAlarmFilename = value; }
        }

        public bool UseEmailAlarm
        {
            get { return this.hostControlData.useEmailAlarm; }
            set { this.hostControlData.useEmailAlarm = value; }
        }

        public string EmailFromAddress
        {
            get { return this.hostControlData.emailFromAddress; }
            set { this.hostControlData.emailFromAddress = value; }
        }

        public string EmailToAddress
        {
            get { return this.hostControlData.emailToAddress; }
            set { this.hostControlData.emailToAddress = value; }
        }

        public string EmailServer
        {
            get { return this.hostControlData.emailServer; }
            set { this.hostControlData.emailServer = value; }
        }

        public bool UseEmailAuthentication
        {
            get { return this.hostControlData.useEmailAuthentication; }
            set { this.hostControlData.useEmailAuthentication = value; }
        }

        public string EmailUsername
        {
            get { return this.hostControlData.emailUsername; }
            set { this.hostControlData.emailUsername = value; }
        }

        public string EmailPassword
        {
            get { return this.hostControlData.emailPassword; }
            set { this.hostControlData.emailPassword = value; }
        }

        public int EmailErrorCount
        {
            get { return this.hostControlData.emailErrorCount; }
            set { this.hostControlData.emailErrorCount = value; }
        }

        /// <summary>
        /// Starts pinging with default settings and no saved data loaded.
        /// </summary>
        public HostControl()
        {
            this.InitializeComponent();
            this.backgroundWorkerPingProcessor.RunWorkerAsync();
        }

        /// <summary>
        /// Restores a host by name. The name is set first because LoadData finds the file by it,
        /// and the loaded alias is reapplied so the label shows it. A failure at any step is
        /// reported, and if it comes before the last step the worker never starts.
        /// </summary>
        public HostControl(string host)
        {
            try
            {
                if (this.debugStartup)
                    Form1.MessageText("Host step 1");
                this.InitializeComponent();
                if (this.debugStartup)
                    Form1.MessageText("Host step 2");
                this.HostName = host;
                this.LoadData();
                if (this.debugStartup)
                    Form1.MessageText("Host step 3");
                this.HostAlias = this.hostControlData.hostAlias;
                if (this.debugStartup)
                    Form1.MessageText("Host step 4");
                this.backgroundWorkerPingProcessor.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Form1.MessageText("Exception at startup of host " + host + ": " + ex.ToString());
            }
        }

        /// <summary>
        /// Creates a host from the values entered in the config dialog. Nothing is loaded from
        /// disk.
        /// </summary>
        public HostControl(HostConfigForm dlg)
        {
            this.InitializeComponent();
            this.hostControlData.SetValuesFromDialog(dlg);
            this.HostAlias = this.hostControlData.hostAlias;
            this.backgroundWorkerPingProcessor.RunWorkerAsync();
        }

        /// <summary>
        /// Appends one text line per reply, opening and closing the file each time so it isn't held
        /// open between replies. For an unregistered copy with logging on, a notice is reported on
        /// every reply instead.
        /// </summary>
        private void StreamDataToFile(PingInfo data)
        {
            if (this.hostControlData.loggingActive)
            {
                if (Form1.IsRegistered())
                {
                    lock (this.logLockObject)
                    {
                        // Append mode keeps the earlier lines.
                        TextWriter writeLoggingFile = new StreamWriter(LoggingFilename, true);
                        // Fields are short date, long time, round-trip milliseconds, payload size,
                        // and timeout or success. On timeout rows the milliseconds field prints
                        // whatever it holds, because the callback sets it only on success.
                        writeLoggingFile.WriteLine("{0}, {1}, {2} ms, {3} bytes, {4}",
                            data.whenSent.ToString("d"),
                            data.whenSent.ToString("T"),
                            data.milliseconds,
                            data.size,
                            (data.timeout == true) ? "timeout" : "success");
                        writeLoggingFile.Close();
                    }
                }
                else
                {
                    Form1.MessageText("Logging to a file is disabled for unregistered copies.");
                }
            }
        }

        /// <summary>
        /// Writes the settings and the full history as XML, replacing any earlier file. The lock
        /// keeps replies from changing the lists during serialization.
        /// </summary>
        public void SaveData()
        {
            lock (this.lockObject)
            {
                // Makes sure the folder exists before the writer opens a file inside it.
                Directory.CreateDirectory(Application.CommonAppDataPath);
                XmlSerializer writer = new XmlSerializer(typeof(HostControlData));
                TextWriter file = new StreamWriter(this.DataFileName, false);
                writer.Serialize(file, this.hostControlData);
                file.Close();
            }
        }

        /// <summary>
        /// Replaces the in-memory data with the saved copy for HostName, if one can be read.
        /// </summary>
        public void LoadData()
        {
            lock (this.lockObject)
            {
                try
                {
                    string dataFileName = Application.CommonAppDataPath + "\\" + this.HostName + ".xml";
                    XmlSerializer reader = new XmlSerializer(typeof(HostControlData));
                    // This replaces the whole data object, including settings and stored history.
                    // Any failure listed below leaves the current defaults in place, and the
                    // file is closed either way.
                    using (TextReader file = new StreamReader(dataFileName))
                    {
                        this.hostControlData = (HostControlData)reader.Deserialize(file);
                    }
                }
                catch (DirectoryNotFoundException)
                {
                    // Directory won't exist for a new host list, etc. Just proceed with defaults.
                }
                catch (FileNotFoundException)
                {
                    // File may not exist for a new host. Just proceed with defaults.
                }
                catch (InvalidOperationException)
                {
                    // Bad data file, problem in deserialization. Just proceed with defaults.
                }
            }
        }

        /// <summary>
        /// Changes the visible span, repaints and resizes the scroll thumb. Tick spacing follows on
        /// the next paint.
        /// </summary>
        public void SetTimeWindow(TimeSpan time)
        {
            this.timeWindow = time;
            this.pictureBoxGraph.Invalidate();
            this.AdjustTimeScrollSize();
        }

        /// <summary>
        /// Sizes the scroll thumb to the share of recorded history that the window covers, and
        /// snaps the view back to live.
        /// </summary>
        public void AdjustTimeScrollSize()
        {
            try
            {
                TimeSpan adjustedOffset = DateTime.Now - this.earliestData;

                // The window covers everything recorded, so the thumb fills the bar and the view
                // is live.
                if (this.timeWindow >= adjustedOffset)
                {
                    this.hScrollBarTime.LargeChange = this.hScrollBarTime.Maximum;
                    this.righthandOffset = TimeSpan.Zero;
                }
                else
                {
                    // Example: with 4 hours recorded and a 1-hour window the ratio is 0.25, so
                    // LargeChange becomes 250 of the 1000 maximum.
                    double windowPortion = (double)this.timeWindow.Ticks / adjustedOffset.Ticks;
                    this.hScrollBarTime.LargeChange = (int)(this.hScrollBarTime.Maximum * windowPortion);
                    // Puts the thumb at the right end to match the zero offset set on the next
                    // line.
                    this.hScrollBarTime.Value = this.hScrollBarTime.Maximum;
                    this.righthandOffset = TimeSpan.Zero;
                }
            }
            catch (Exception ex)
            {
                Form1.MessageText("AdjustTimeScrollSize failure.\r\nException for " + this.HostName + ": " + ex.ToString());
            }
        }

        /// <summary>
        /// Worker loop. It resolves the host once, then alternates small and large echo requests
        /// until shutdown, sleeping half the ping frequency between sends. Each request is
        /// asynchronous, and its result arrives in ping_PingCompleted with the PingInfo passed as
        /// user state.
        /// </summary>
        private void backgroundWorkerPingProcessor_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (this.debugStartup)
                    Form1.MessageText("Host step 5");
                // Takes the first address the lookup returns. A name that can't be resolved throws
                // SocketException, which the handler below catches, and the worker ends.
                System.Net.IPAddress destinationAddress = Dns.GetHostAddresses(this.hostControlData.hostName)[0];
                if (this.debugStartup)
                    Form1.MessageText("Host step 6");
                // Time-to-live 100 with don't-fragment set, so a large payload must go in one
                // piece rather than be split.
                PingOptions pingOptions = new PingOptions(100, true);
                if (this.debugStartup)
                    Form1.MessageText("Host step 7");
                // Payload buffers stay zero-filled; only their lengths matter.
                byte[] buffer = new byte[this.hostControlData.largePingSize];
                byte[] realPingBuffer = new byte[this.hostControlData.smallPingSize];
                if (this.debugStartup)
                    Form1.MessageText("Host step 8");
                // A random delay of up to half the frequency spreads out the first sends of
                // controls started together.
                Random r = new Random();
                Thread.Sleep(r.Next((int)(this.hostControlData.pingFrequency.TotalMilliseconds / 2)));

                bool sendLarger = false;
                while (!this.shutdown)
                {
                    try
                    {
                        // Reallocated when the large-size setting changes. The small buffer keeps
                        // the size it had when the worker started.
                        if (buffer.Length != this.hostControlData.largePingSize)
                        {
                            buffer = new byte[this.hostControlData.largePingSize];
                        }

                        // A new Ping for each request lets several be in flight at once; the
                        // callback disposes it.
                        Ping pingSender = new Ping();
                        pingSender.PingCompleted += new PingCompletedEventHandler(this.ping_PingCompleted);
                        PingInfo eventData = new PingInfo();
                        eventData.pending = true;
                        eventData.timeout = false;
                        // The send time is the timestamp that positions this sample on the graph
                        // and in the log.
                        eventData.whenSent = DateTime.Now;

                        if (this.debugStartup)
                        {
                            Form1.MessageText("Host send Ping");
                        }

                        // With BandwidthEnable off, the large turn sends nothing but still sleeps,
                        // so small pings keep their spacing.
                        if (sendLarger)
                        {
                            eventData.size = this.hostControlData.largePingSize;
                            // Send a ping every once in a while, calculate the bandwidth from them
                            if (Settings.Default.BandwidthEnable)
                            { 
                                // Timeout is 10000 ms.
                                pingSender.SendAsync(destinationAddress, 10000, buffer, pingOptions, eventData);
                            }
                        }
                        else
                        {
                            eventData.size = this.hostControlData.smallPingSize;
                            pingSender.SendAsync(destinationAddress, 10000, realPingBuffer, pingOptions, eventData);
                        }

                        if (this.debugStartup)
                        {
                            Form1.MessageText("Host send Ping done");
                        }

                        // Alternating plus the half-frequency sleep gives each kind one send per
                        // full frequency. At 2 s, small requests go out at 0, 2 and 4 s, and large
                        // ones at 1, 3 and 5 s.
                        sendLarger = (!sendLarger);
                        Thread.Sleep((int)(this.hostControlData.pingFrequency.TotalMilliseconds / 2));
                    }
                    catch (Exception ex)
                    {
                        // An error in one pass is reported and the loop keeps going.
                        Form1.MessageText("Error in worker thread loop for " + this.HostName + ": " + ex.ToString());
                    }
                }
            }
            catch (SocketException ex)
            {
                Form1.MessageText("Please make sure host name is correct.\r\nSocket Exception in worker thread for " + this.HostName + ": " + ex.ToString());
            }
            catch (Exception ex)
            {
                Form1.MessageText("Exception in worker thread for " + this.HostName + ": " + ex.ToString());
            }
        }

        /// <summary>
        /// Handles one reply. It fills in the PingInfo, runs the audio and email alarms, logs the
        /// reply and stores it with trimming. Then it either repaints (small reply) or recomputes
        /// bandwidth (large reply).
        /// </summary>
        private void ping_PingCompleted(object sender, PingCompletedEventArgs args)
        {
            try
            {
                if (this.debugStartup)
                    Form1.MessageText("Host receive Ping");

                // After shutdown, replies still in flight are dropped so a removed control isn't
                // updated.
                if (this.shutdown)
                {
                    return;
                }

                ((Ping)sender).Dispose();
                // The PingInfo created at send time comes back as user state, so the fields set
                // here complete the same object that goes into history.
                PingInfo latestPing = (PingInfo)args.UserState;
                latestPing.pending = false;
                // Any status other than Success is recorded as a timeout, not only an actual
                // timeout.
                if (args.Reply.Status == IPStatus.Success)
                {
                    latestPing.milliseconds = (int)args.Reply.RoundtripTime;
                }
                else
                {
                    latestPing.timeout = true;
                }
                if (this.debugStartup)
                    Form1.MessageText("Host receive done parsing");

                // Over threshold means a timeout or a round trip at or above AlarmThreshold. The
                // sound plays on every such small reply, not only the first.
                if ((latestPing.timeout) || (latestPing.milliseconds >= this.hostControlData.alarmThreshold))
                {
                    if (this.hostControlData.useAudioAlarm)
                    {
                        if (latestPing.size == this.hostControlData.smallPingSize)
                        {
                            SoundPlayer player = new SoundPlayer(this.hostControlData.audioAlarmFilename);
                            // SoundPlayer.Play returns at once and plays in the background.
                            player.Play();
                        }
                    }
                }
                if (this.debugStartup)
                    Form1.MessageText("Host receive Ping done with sound check");

                // The email path counts only small replies, so large ones, which take longer
                // because of their payload, never trigger it.
                if (((latestPing.timeout) || (latestPing.milliseconds >= this.hostControlData.alarmThreshold))
                    && (this.hostControlData.useEmailAlarm)
                    && (latestPing.size == this.hostControlData.smallPingSize))
                {
                    if (this.debugStartup)
                        Form1.MessageText("Host receive Ping Alarm state");
                    this.errorCount++;
                    // Example with EmailErrorCount 3: the third bad small reply in a row sends one
                    // email. Further bad replies send nothing until a good one clears alarmActive.
                    if ((!this.alarmActive) && (this.errorCount >= this.hostControlData.emailErrorCount))
                    {
                        this.alarmActive = true;
                        string msg = "PingGraph has detected that this host has exceeded its warning ping time threshold:\r\n";
                        msg += this.hostControlData.hostName + " (Alias = " + this.hostControlData.hostAlias + ")\r\n";
                        msg += "Threshold = " + this.hostControlData.alarmThreshold.ToString() + " milliseconds.\r\n";
                        if (latestPing.timeout)
                        {
                            msg += "Message timed out.\r\n\r\n";
                        }
                        else
                        {
                            msg += "Message ping time = " + latestPing.milliseconds.ToString() + " milliseconds.\r\n\r\n";
                        }

                        msg += System.DateTime.Now.ToLongTimeString() + "\r\n";
                        msg += System.DateTime.Now.ToLongDateString() + "\r\n\r\n";

                        msg += "This message will only be repeated after the ping average has gone below and back above the threshold.\r\n";

                        Emailer.Send(
                          this.hostControlData.useEmailAuthentication,
                          this.hostControlData.emailUsername,
                          this.hostControlData.emailPassword,
                          this.hostControlData.emailFromAddress,
                          this.hostControlData.emailToAddress,
                          "PingGraph Ping Threshold Exceeded",
                          msg,
                          this.hostControlData.emailServer);

                        Form1.MessageText(msg);
                    }
                }
                else if (latestPing.size == this.hostControlData.smallPingSize)
                {
                    // A single good small reply resets the streak and re-arms the email. Large
                    // replies leave both alone.
                    this.errorCount = 0;
                    if (this.alarmActive)
                    {
                        this.alarmActive = false;
                        if (this.debugStartup)
                        {
                            Form1.MessageText("Host receive Ping done clearing alarm state.");
                        }
                    }
                }
                if (this.debugStartup)
                    Form1.MessageText("Host receive Ping done with alarm state");

                // Logging happens before storage and outside lockObject.
                this.StreamDataToFile(latestPing);
                if (this.debugStartup)
                    Form1.MessageText("Host receive Ping done streaming");
                {
                    lock (this.lockObject)
                    {
                        if (this.debugStartup)
                            Form1.MessageText("Host receive Ping lock started");

                        // History grows in arrival order and is trimmed from the front to
                        // Form1.HistoryLength entries.
                        this.hostControlData.pings.Add(latestPing);
                        if (this.debugStartup)
                            Form1.MessageText("Host receive Ping added");
                        while (this.hostControlData.pings.Count > Form1.HistoryLength)
                        {
                            this.hostControlData.pings.RemoveAt(0);
                        }
                        if (this.debugStartup)
                            Form1.MessageText("Host receive Ping old removed.");

                        if (this.hostControlData.pings.Count > 0)
                        {
                            if (this.debugStartup)
                                Form1.MessageText("Host receive Ping 1.");
                            // The oldest kept ping becomes the scroll-range start before the
                            // ten-minute clamp below.
                            this.earliestData = this.hostControlData.pings[0].whenSent;

                            if (this.debugStartup)
                                Form1.MessageText("Host receive Ping 2.");
                            // ASSUMPTION!!! : bandwidthdata is being appended in chronological order, in ascending date order
                            while ((this.hostControlData.bandwidthData.Count > 0) && (this.hostControlData.bandwidthData[0].when < this.earliestData))
                            {
                                // Drops bandwidth points older than the oldest kept ping, so both
                                // histories cover the same span.
                                this.hostControlData.bandwidthData.RemoveAt(0);
                            }

                            if (this.debugStartup)
                                Form1.MessageText("Host receive Ping 3.");
                            // Example: if the oldest ping is 4 minutes old, the start is pushed
                            // back to 10 minutes ago.
                            if (((DateTime.Now - this.earliestData) < (TimeSpan.FromMinutes(10))))
                            {
                                this.earliestData = (DateTime.Now - TimeSpan.FromMinutes(10));
                            }
                            if (this.debugStartup)
                                Form1.MessageText("Host receive Ping 4.");
                        }
                        else
                        {
                            // With an empty history, the range is just the last ten minutes.
                            this.earliestData = (DateTime.Now - TimeSpan.FromMinutes(10));
                        }

                        if (this.debugStartup)
                            Form1.MessageText("Host receive Ping earliest data set.");
                    }
                }

                // Small replies repaint at once. Large ones only feed the bandwidth estimate,
                // which appears on the next repaint.
                if (latestPing.size == this.hostControlData.smallPingSize)
                {
                    this.pictureBoxGraph.Invalidate();
                }
                else
                {
                    lock (this.lockObject)
                    {
                        try
                        {
                            // Counts every entry visited, timeouts included, although the stop
                            // test runs only after an answered one.
                            int arraySize = 0;
                            // Walks back from the newest reply, collecting the round-trip times of
                            // answered pings sorted by size.
                            for (int i = (this.hostControlData.pings.Count - 1); (i >= 0); i--)
                            {
                                arraySize++;
                                if (!this.hostControlData.pings[i].timeout)
                                {
                                    if (this.hostControlData.pings[i].size == this.hostControlData.smallPingSize)
                                    {
                                        this.smallPings.Add(this.hostControlData.pings[i].milliseconds);
                                    }
                                    else if (this.hostControlData.pings[i].size == this.hostControlData.largePingSize)
                                    {
                                        this.largePings.Add(this.hostControlData.pings[i].milliseconds);
                                    }

                                    if ((arraySize > 100)
                                      || ((smallPings.Count > averagingWindowSize)
                                      && (largePings.Count > averagingWindowSize)))
                                    {
                                        // 1) Don't search back through more than 100 events
                                        // 2) Stop once both small and large counts exceed the averaging window
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Form1.MessageText("Exception in Ping list parsing for " + this.HostName + ": " + ex.ToString());
                        }
                        try
                        {
                            double bw = 0;
                            // Now that the list has been built, do the bandwidth calculations and save to the bwList
                            if ((largePings.Count > 0) && (smallPings.Count > 0))
                            {
                                // Sorted ascending so the trimming below keeps the fastest
                                // samples.
                                smallPings.Sort();
                                largePings.Sort();
                                // Take the averages from one to (count)/2 to weed out outliers
                                double newAverageSmall = 0;
                                double newAverageLarge = 0;
                                // Keeps the lowest averagingWindowSize / 2 of each kind, which is
                                // 5 with the current window, so slower samples don't enter the
                                // averages.
                                while (smallPings.Count > (averagingWindowSize / 2))
                                {
                                    smallPings.RemoveAt(smallPings.Count - 1);
                                }
                                while (largePings.Count > (averagingWindowSize / 2))
                                {
                                    largePings.RemoveAt(largePings.Count - 1);
                                }
                                foreach (int ping in smallPings)
                                    newAverageSmall += ping;
                                foreach (int ping in largePings)
                                    newAverageLarge += ping;
                                if (smallPings.Count > 0)
                                    newAverageSmall /= smallPings.Count;
                                if (largePings.Count > 0)
                                    newAverageLarge /= largePings.Count;
                                // A large average that is no slower than the small one gives no
                                // usable difference, so no point is added.
                                if (newAverageLarge > newAverageSmall)
                                {
                                    // The extra bytes travel out and back, hence the factor 2, and
                                    // bytes per millisecond equals the kbyte/sec shown. Example:
                                    // sizes 1000 and 32 with averages 20 and 12 ms give 2 × 968 /
                                    // 8 = 242.
                                    bw = (2.0 * (this.hostControlData.largePingSize - this.hostControlData.smallPingSize)) / (newAverageLarge - newAverageSmall);
                                    // Stamped with this reply's send time.
                                    BandwidthGraphData graphData = new BandwidthGraphData(bw, latestPing.whenSent);
                                    this.hostControlData.bandwidthData.Add(graphData);
                                }
                            }
                            else
                            {
                                Form1.MessageText(this.HostAlias 
                                    + ": Insufficient data to calculate bandwidth. Host may not be responding. "
                                    + (smallPings.Count == 0 ? "No small pings succeeding. " : "")
                                    + (largePings.Count == 0 ? "No large pings succeeding. Try reducing the maximum ping size setting." : "")
                                    );
                            }
                            // Emptied for the next large reply.
                            smallPings.Clear();
                            largePings.Clear();
                        }
                        catch (Exception ex)
                        {
                            Form1.MessageText("Exception in Ping list bandwidth for " + this.HostName + ": " + ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Form1.MessageText("Exception in Ping Complete callback for " + this.HostName + ": " + ex.ToString());
            }
            if (this.debugStartup)
                Form1.MessageText("Host receive Ping done");
        }

        /// <summary>
        /// Order matters: PaintBackground computes maxMilliseconds and millisecStepRate, which the
        /// two line painters and the kbyte/sec labels then use.
        /// </summary>
        private void pictureBoxGraph_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (this.debugStartup)
                    Form1.MessageText("Host paint started");
                this.PaintBackground(sender, e);
                if (this.debugStartup)
                    Form1.MessageText("Host painted background");
                this.PaintPingData(sender, e);
                if (this.debugStartup)
                    Form1.MessageText("Host painted pings");
                this.PaintBandwidthData(sender, e);
                if (this.debugStartup)
                    Form1.MessageText("Host painted bandwidth");
                this.FillStatLabels();
                if (this.debugStartup)
                    Form1.MessageText("Host paint done");
            }
            catch (Exception ex)
            {
                Form1.MessageText("Exception painting " + this.HostName + ": " + ex.ToString());
            }
        }

        /// <summary>
        /// Clears to the graph colour, then draws minor time gridlines, millisecond gridlines with
        /// labels, the alarm line, major ticks with time labels, and the two axis lines.
        /// </summary>
        private void PaintBackground(object sender, PaintEventArgs e)
        {
            SolidBrush textBrush = new SolidBrush(Settings.Default.PingColor);
            Pen timeoutPen = new Pen(Settings.Default.TimeoutColor);
            Pen linePen = new Pen(Settings.Default.LineColor);
            try
            {
                e.Graphics.Clear(Settings.Default.GraphColor);
                // The name label lies over the graph, so its background follows the graph colour.
                labelHostName.BackColor = Settings.Default.GraphColor;

                // With no data, a placeholder is drawn and the scale fields keep their previous
                // values.
                if (this.hostControlData.pings.Count < 1)
                {
                    e.Graphics.DrawString("Waiting for data...", graphFont, Brushes.Black, new PointF(20, pictureBoxGraph.Height / 2f));
                    return;
                }
                float drawPixelsPerTimeDivider;
                float drawPixelsPerSubDivider;
                DateTime paintAdjustedOffset;
                DateTime drawStart;
                float drawTick;
                float drawSubTick;
                DateTime drawEnd;
                DateTime drawStartTime;

                SetUpTimeDividerDistance();
                // Pixels per major step. Example: a 60-minute window gives 30-minute majors and
                // 5-minute minors, so 439 usable pixels make 219.5 px per major and about 36.6 px
                // per minor.
                drawPixelsPerTimeDivider = (float)(pictureBoxGraph.ClientRectangle.Width - graphEdgeBuffer) / ((float)timeWindow.Ticks / timeDivider.Ticks);
                drawPixelsPerSubDivider = (float)(pictureBoxGraph.ClientRectangle.Width - graphEdgeBuffer) / ((float)timeWindow.Ticks / timeSubDivider.Ticks);
                paintAdjustedOffset = DateTime.Now - this.righthandOffset;
                // Current view time rounded down to a whole major step.
                drawStartTime = new DateTime(paintAdjustedOffset.Ticks - (paintAdjustedOffset.Ticks % this.timeDivider.Ticks));
                // The first minor gridline sits left of the right edge by the part of the current
                // minor step already elapsed, so gridlines stay fixed to clock times as time
                // passes.
                drawTick = pictureBoxGraph.ClientRectangle.Width - drawPixelsPerSubDivider * (paintAdjustedOffset.Ticks % this.timeSubDivider.Ticks) / this.timeSubDivider.Ticks;
                for (drawSubTick = drawTick; drawSubTick > graphEdgeBuffer; drawSubTick -= drawPixelsPerSubDivider)
                {
                    e.Graphics.DrawLine(linePen, drawSubTick, this.graphTopBuffer, drawSubTick, pictureBoxGraph.ClientRectangle.Height);
                    drawStartTime -= this.timeDivider;
                }

                // Reset on each paint so the scale follows the visible data.
                this.maxMilliseconds = 0;
                lock (this.lockObject)
                {
                    if (this.hostControlData.pings.Count < 1)
                    {
                        return;
                    }
                    drawEnd = DateTime.Now - this.righthandOffset;
                    drawStart = drawEnd - this.timeWindow;
                    // Determine the maximum actual ping time during the time window
                    foreach (PingInfo info in this.hostControlData.pings)
                    {
                        // Only small replies inside the visible window set the scale.
                        if ((info.whenSent >= drawStart)
                          && (info.whenSent <= drawEnd)
                          && (info.size == this.hostControlData.smallPingSize)
                          && (info.milliseconds > maxMilliseconds))
                        {
                            this.maxMilliseconds = info.milliseconds;
                        }
                    }

                    // A floor of 10 ms keeps a very fast link from getting a tiny scale.
                    if (this.maxMilliseconds < 10)
                    {
                        this.maxMilliseconds = 10;
                    }
                    // Add a little to the chart so we aren't trying to fit it in exactly
                    this.maxMilliseconds += (this.maxMilliseconds / 5);

                    if (Settings.Default.ForceScale)
                    {
                        this.maxMilliseconds = (int)Settings.Default.PingScale + 1;
                    }

                    // Gridline step: it starts at the maximum rounded down to tens, is halved
                    // until lines are at most 50 px apart, then doubled until they are at least 10
                    // px apart. Example: max 56 and 77 usable px give 50 at 68 px, halved to 25 at
                    // 34 px, so lines fall at 25 and 50 ms.
                    this.millisecStepRate = (this.maxMilliseconds / 10) * 10;
                    while (this.millisecStepRate > 1)
                    {
                        if (((this.millisecStepRate * this.GraphUsableHeight) / this.maxMilliseconds) <= 50)
                        {
                            break;
                        }
                        this.millisecStepRate /= 2;
                    }
                    while (((this.millisecStepRate * this.GraphUsableHeight) / this.maxMilliseconds) < 10)
                    {
                        this.millisecStepRate *= 2;
                    }

                    for (int millisTag = this.millisecStepRate; millisTag < this.maxMilliseconds; millisTag += this.millisecStepRate)
                    {
                        // The value is mapped up from the bottom as height minus usable height ×
                        // value / max.
                        int thisHeight = ((pictureBoxGraph.ClientRectangle.Height - ((this.GraphUsableHeight * millisTag) / this.maxMilliseconds)));
                        if (thisHeight > this.graphTopBuffer)
                        {
                            e.Graphics.DrawLine(linePen, this.graphEdgeBuffer, thisHeight, this.pictureBoxGraph.Width, thisHeight);
                            e.Graphics.DrawString(millisTag.ToString() + " ms", graphFont, textBrush, 0, thisHeight - graphFont.Height / 2);
                        }
                    }
                }
                // Draw the alarm line
                {
                    // Alarm threshold line in the timeout colour, skipped when the threshold is
                    // above the scale.
                    int thisHeight = ((pictureBoxGraph.ClientRectangle.Height - ((this.GraphUsableHeight * this.hostControlData.alarmThreshold) / this.maxMilliseconds)));
                    if (thisHeight > this.graphTopBuffer)
                    {
                        e.Graphics.DrawLine(timeoutPen, this.graphEdgeBuffer, thisHeight, this.pictureBoxGraph.Width, thisHeight);
                    }

                    {
                        // Draw major and minor tick marks along the bottom of the graph
                        drawTick = pictureBoxGraph.ClientRectangle.Width - drawPixelsPerTimeDivider * (paintAdjustedOffset.Ticks % this.timeDivider.Ticks) / this.timeDivider.Ticks;
                        // Recomputed because the minor-gridline loop moved it back. Example: at
                        // 10:47 with 30-minute majors, the first label reads 10:30 and sits 17/30
                        // of a major step left of the right edge, with each label centred on its
                        // tick.
                        drawStartTime = new DateTime(paintAdjustedOffset.Ticks - (paintAdjustedOffset.Ticks % this.timeDivider.Ticks));
                        {
                            for (; drawTick > graphEdgeBuffer; drawTick -= drawPixelsPerTimeDivider)
                            {
                                e.Graphics.DrawLine(Pens.Black, drawTick, this.graphTopBuffer, drawTick, pictureBoxGraph.ClientRectangle.Height);

                                SizeF stringSize = e.Graphics.MeasureString(drawStartTime.ToString(this.dateFormat), graphFont);
                                e.Graphics.DrawString(drawStartTime.ToString(this.dateFormat), graphFont, Brushes.Black, new PointF(drawTick - (stringSize.Width / 2), 2));
                                drawStartTime -= this.timeDivider;
                            }
                            // Left and top edges of the plot area.
                            e.Graphics.DrawLine(Pens.Black, this.graphEdgeBuffer, this.graphTopBuffer, this.graphEdgeBuffer, pictureBoxGraph.ClientRectangle.Height);
                            e.Graphics.DrawLine(Pens.Black, this.graphEdgeBuffer, this.graphTopBuffer, pictureBoxGraph.ClientRectangle.Width, this.graphTopBuffer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Form1.MessageText("PaintBackground failure.\r\nException for " + this.HostName + ": " + ex.ToString());
            }
            finally
            {
                textBrush.Dispose();
                timeoutPen.Dispose();
                linePen.Dispose();
            }
        }

        /// <summary>
        /// Draws small replies in the visible window as a connected line, and timeouts as
        /// full-height vertical lines. It uses maxMilliseconds from PaintBackground in the same
        /// paint.
        /// </summary>
        private void PaintPingData(object sender, PaintEventArgs e)
        {
            Pen drawPen = new Pen(Settings.Default.PingColor);
            Pen timeoutPen = new Pen(Settings.Default.TimeoutColor);
            try
            {
                Point origin = new Point(0, 0);
                int drawX;
                int drawY;

                DateTime paintAdjustedOffset = DateTime.Now - this.righthandOffset;
                DateTime paintWindowStart = paintAdjustedOffset - this.timeWindow;

                lock (this.lockObject)
                {
                    if (this.hostControlData.pings.Count < 1)
                    {
                        return;
                    }

                    foreach (PingInfo info in this.hostControlData.pings)
                    {
                        if ((info.whenSent >= paintWindowStart)
                            && (info.whenSent <= paintAdjustedOffset)
                            && (info.size == this.hostControlData.smallPingSize))
                        {
                            // Maps the send time across the usable width. Example: with a
                            // 60-minute window and 439 px, a ping sent 45 minutes after the window
                            // start lands at 110 + 329 = 439.
                            drawX = this.graphEdgeBuffer + ((int)(((this.pictureBoxGraph.ClientRectangle.Width - this.graphEdgeBuffer)
                                                                                        * (info.whenSent.Ticks - paintWindowStart.Ticks))
                                                                / this.timeWindow.Ticks));

                            drawY = this.pictureBoxGraph.ClientRectangle.Height - (((this.GraphUsableHeight) * info.milliseconds) / this.maxMilliseconds);

                            // Points exactly on the left margin are skipped.
                            if (drawX > this.graphEdgeBuffer)
                            {
                                if (!info.timeout)
                                {
                                    Point pingPoint = new Point(drawX, drawY);
                                    // An origin of (0,0) marks that no earlier point exists yet,
                                    // so the first point only starts the line.
                                    if ((origin.X != 0) || (origin.Y != 0))
                                    {
                                        e.Graphics.DrawLine(drawPen, origin, pingPoint);
                                    }
                                    origin = pingPoint;
                                }
                                else
                                {
                                    // Timeouts don't move origin, so the line joins the answered
                                    // pings on either side.
                                    e.Graphics.DrawLine(timeoutPen, drawX, this.pictureBoxGraph.ClientRectangle.Bottom, drawX, this.graphTopBuffer);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Form1.MessageText("PaintPingData failure.\r\nException for " + this.HostName + ": " + ex.ToString());
            }
            finally
            {
                drawPen.Dispose();
                timeoutPen.Dispose();
            }
        }

        /// <summary>
        /// Plots bandwidth estimates in the same window on their own scale. The left side is
        /// labelled in kbyte/sec at the heights of the millisecond gridlines.
        /// </summary>
        private void PaintBandwidthData(object sender, PaintEventArgs e)
        {
            Pen drawPen = new Pen(Settings.Default.BandwidthColor);
            SolidBrush textBrush = new SolidBrush(Settings.Default.BandwidthColor);
            try
            {
                Point origin = new Point(0, 0);
                int drawX;
                int drawY;

                DateTime drawEnd = DateTime.Now - this.righthandOffset;
                DateTime drawStart = drawEnd - this.timeWindow;
                lock (this.lockObject)
                {
                    this.maxBandwidth = 0;
                    // Determine the maximum bandwidth during the time window
                    foreach (BandwidthGraphData graphPoint in this.hostControlData.bandwidthData)
                    {
                        if ((graphPoint.when >= drawStart)
                          && (graphPoint.when <= drawEnd)
                          && (graphPoint.bandwidth > this.maxBandwidth))
                        {
                            this.maxBandwidth = graphPoint.bandwidth;
                        }
                    }

                    // Floor of 10 plus 25% headroom; for example, a peak of 240 scales to 300.
                    if (this.maxBandwidth < 10.0)
                    {
                        this.maxBandwidth = 10.0;
                    }
                    // Add a little to the chart so we aren't trying to fit it in exactly
                    this.maxBandwidth *= 1.25;
                    if (Settings.Default.ForceScale)
                    {
                        this.maxBandwidth = (int)Settings.Default.BandwidthScale + 1;
                    }

                    foreach (BandwidthGraphData graphPoint in this.hostControlData.bandwidthData)
                    {
                        if ((graphPoint.when >= drawStart) && (graphPoint.when <= drawEnd))
                        {
                            drawX = this.graphEdgeBuffer + ((int)(((this.pictureBoxGraph.ClientRectangle.Width - this.graphEdgeBuffer)
                                                                                        * (graphPoint.when.Ticks - drawStart.Ticks))
                                                                / this.timeWindow.Ticks));

                            // Same bottom-up mapping as for pings, but against maxBandwidth and in
                            // floating point.
                            drawY = (int)(this.pictureBoxGraph.ClientRectangle.Height - ((this.GraphUsableHeight) * graphPoint.bandwidth) / this.maxBandwidth);

                            if (drawX > this.graphEdgeBuffer)
                            {
                                Point bandwidthPoint = new Point(drawX, drawY);
                                if ((origin.X != 0) || (origin.Y != 0))
                                {
                                    e.Graphics.DrawLine(drawPen, origin, bandwidthPoint);
                                }
                                origin = bandwidthPoint;
                            }
                        }
                    }
                }

                // Draw tick marks and labels for KB/sec along the left side of the graph
                for (int kbTag = this.millisecStepRate; kbTag < this.maxMilliseconds; kbTag += this.millisecStepRate)
                {
                    // Each millisecond gridline gets the bandwidth at the same height. Example:
                    // maxBandwidth 300, max 56 ms, and a line at 25 ms reads 133.
                    int thisKBPerSecond = (int)(((this.maxBandwidth) * kbTag) / this.maxMilliseconds);
                    int thisHeight = ((pictureBoxGraph.ClientRectangle.Height - ((this.GraphUsableHeight * kbTag) / this.maxMilliseconds)));
                    if (thisHeight > this.graphTopBuffer)
                    {
                        e.Graphics.DrawString(thisKBPerSecond.ToString() + " kbyte/sec", graphFont, textBrush, 40, thisHeight - graphFont.Height / 2);
                    }
                }
            }
            catch (Exception ex)
            {
                Form1.MessageText("PaintBandwidthData failure.\r\nException for " + this.HostName + ": " + ex.ToString());
            }
            finally
            {
                drawPen.Dispose();
                textBrush.Dispose();
            }
        }

        /// <summary>
        /// Refreshes the header: the last reply, then min, max, average and loss over recent small
        /// pings, then the latest bandwidth.
        /// </summary>
        private void FillStatLabels()
        {
            try
            {
                lock (this.lockObject)
                {
                    this.labelLast.ForeColor = Settings.Default.PingColor;
                    if (this.hostControlData.pings.Count > 0)
                    {
                        // The newest entry may be a large reply, in which case Last shows that
                        // reply's time.
                        PingInfo lastevent = this.hostControlData.pings[this.hostControlData.pings.Count - 1];
                        if (lastevent.timeout)
                        {
                            this.labelLast.Text = "---";
                        }
                        else
                        {
                            this.labelLast.Text = lastevent.milliseconds.ToString() + " ms";
                        }
                    }
                    else
                    {
                        this.labelLast.Text = "---";
                    }

                    int sum = 0;
                    // Starting values that any answered ping replaces.
                    int low = 1000000;
                    int high = 0;
                    int lost = 0;
                    int count = 0;
                    // Walks back from the newest entry until averagingWindowSize small pings are
                    // counted, passing over large replies.
                    for (int i = this.hostControlData.pings.Count - 1; (i > 0) && (count < this.averagingWindowSize); i--)
                    {
                        PingInfo info = this.hostControlData.pings[i];
                        if (info.size == this.hostControlData.smallPingSize)
                        {
                            count++;
                            if (info.timeout)
                            {
                                lost++;
                            }
                            else
                            {
                                sum += info.milliseconds;
                                if (info.milliseconds > high)
                                {
                                    high = info.milliseconds;
                                }
                                if (info.milliseconds < low)
                                {
                                    low = info.milliseconds;
                                }
                            }
                        }
                    }

                    this.labelMinimum.ForeColor = Settings.Default.PingColor;
                    this.labelMaximum.ForeColor = Settings.Default.PingColor;
                    this.labelAverage.ForeColor = Settings.Default.PingColor;
                    this.labelLossPercent.ForeColor = Settings.Default.PingColor;
                    if (count > 0)
                    {
                        // Only answered pings give a time. When every one was lost, the times
                        // show placeholders and only the loss is shown.
                        this.labelMinimum.Text = (count > lost) ? low.ToString() + " ms" : "---";
                        this.labelMaximum.Text = (count > lost) ? high.ToString() + " ms" : "---";
                        // Lost pings count toward the loss but not the average. For example, 2
                        // lost out of 10 shows 20%, and the average is over the other 8.
                        this.labelAverage.Text = (count > lost) ? (sum / (count - lost)).ToString() + " ms" : "---";
                        // Integer percent rounded down, so 1 lost out of 3 shows 33%.
                        this.labelLossPercent.Text = ((100 * lost) / count).ToString() + "%";
                    }
                    else
                    {
                        this.labelMinimum.Text = "---";
                        this.labelMaximum.Text = "---";
                        this.labelAverage.Text = "---";
                        this.labelLossPercent.Text = "---%";
                    }

                    this.labelKBPerSecond.ForeColor = Settings.Default.BandwidthColor;
                    if (this.hostControlData.bandwidthData.Count > 0)
                    {
                        BandwidthGraphData lastevent = this.hostControlData.bandwidthData[this.hostControlData.bandwidthData.Count - 1];
                        this.labelKBPerSecond.ForeColor = Settings.Default.BandwidthColor;
                        // Latest estimate, truncated to whole kbyte/sec.
                        this.labelKBPerSecond.Text = ((int)(lastevent.bandwidth)).ToString();
                    }
                    else
                    {
                        this.labelKBPerSecond.Text = "---";
                    }

                }
            }
            catch (Exception ex)
            {
                Form1.MessageText("FillStatLabels failure.\r\nException for " + this.HostName + ": " + ex.ToString());
            }
        }

        /// <summary>
        /// Picks tick spacing and label format from the window length so a handful of labelled
        /// ticks fit. Three-argument TimeSpan values are hours, minutes and seconds; four-argument
        /// ones start with days. Example: a 3-hour window falls in the under-6-hours tier, giving
        /// 30-minute majors, 5-minute minors and six labels across.
        /// </summary>
        private void SetUpTimeDividerDistance()
        {
            try
            {
                // By default labels show the full date and the time on two lines. Tiers from 14
                // days up show the date only.
                this.dateFormat = "MMM d, yyyy\r\nhh:mm:ss tt";
                if (this.timeWindow.TotalMinutes < 2)
                {
                    this.timeDivider = new TimeSpan(0, 0, 10);
                    this.timeSubDivider = new TimeSpan(0, 0, 1);
                }
                else if (this.timeWindow.TotalMinutes < 5)
                {
                    this.timeDivider = new TimeSpan(0, 0, 30);
                    this.timeSubDivider = new TimeSpan(0, 0, 10);
                }
                else if (this.timeWindow.TotalMinutes < 10)
                {
                    this.timeDivider = new TimeSpan(0, 1, 0);
                    this.timeSubDivider = new TimeSpan(0, 0, 10);
                }
                else if (this.timeWindow.TotalMinutes < 30)
                {
                    this.timeDivider = new TimeSpan(0, 5, 0);
                    this.timeSubDivider = new TimeSpan(0, 1, 0);
                }
                else if (this.timeWindow.TotalHours < 1)
                {
                    this.timeDivider = new TimeSpan(0, 10, 0);
                    this.timeSubDivider = new TimeSpan(0, 1, 0);
                }
                else if (this.timeWindow.TotalHours < 6)
                {
                    this.timeDivider = new TimeSpan(0, 30, 0);
                    this.timeSubDivider = new TimeSpan(0, 5, 0);
                }
                else if (this.timeWindow.TotalHours < 12)
                {
                    this.timeDivider = new TimeSpan(1, 0, 0);
                    this.timeSubDivider = new TimeSpan(0, 10, 0);
                }
                else if (this.timeWindow.TotalHours < 24)
                {
                    this.timeDivider = new TimeSpan(3, 0, 0);
                    this.timeSubDivider = new TimeSpan(0, 30, 0);
                }
                else if (this.timeWindow.TotalDays < 7)
                {
                    // 12 hours and 2 hours.
                    this.timeDivider = new TimeSpan(0, 12, 0, 0);
                    this.timeSubDivider = new TimeSpan(0, 2, 0, 0);
                }
                else if (this.timeWindow.TotalDays < 14)
                {
                    this.timeDivider = new TimeSpan(1, 0, 0, 0);
                    this.timeSubDivider = new TimeSpan(0, 6, 0, 0);
                }
                else if (this.timeWindow.TotalDays < 28)
                {
                    this.dateFormat = "MMM d\r\nyyyy";
                    this.timeDivider = new TimeSpan(2, 0, 0, 0);
                    this.timeSubDivider = new TimeSpan(0, 12, 0, 0);
                }
                else if (this.timeWindow.TotalDays < 91)  // Weeks and months
                {
                    this.dateFormat = "MMM d\r\nyyyy";
                    this.timeDivider = new TimeSpan(7, 0, 0, 0);
                    this.timeSubDivider = new TimeSpan(1, 0, 0, 0);
                }
                else if (this.timeWindow.TotalDays < 182)
                {
                    this.dateFormat = "MMM d\r\nyyyy";
                    this.timeDivider = new TimeSpan(28, 0, 0, 0);
                    this.timeSubDivider = new TimeSpan(7, 0, 0, 0);
                }
                else
                {
                    this.dateFormat = "MMM d\r\nyyyy";
                    this.timeDivider = new TimeSpan(56, 0, 0, 0);
                    this.timeSubDivider = new TimeSpan(7, 0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                Form1.MessageText("SetupTimedividerDistance failure.\r\nException for " + this.HostName + ": " + ex.ToString());
            }
        }

        private void pictureBoxGraph_Resize(object sender, EventArgs e)
        {
            // The scales depend on the control size, so a resize needs a full repaint.
            this.pictureBoxGraph.Invalidate();
        }

        private void hScrollBarTime_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                // The thumb's right edge as a fraction of the bar, capped at 1. The remainder is
                // how far back from now the view ends. Example: Value 500, LargeChange 250 and
                // Maximum 1000 give 0.75, so with 4 hours recorded the view ends 1 hour before
                // now.
                double scrollmin = ((double)(this.hScrollBarTime.Value + this.hScrollBarTime.LargeChange)) / this.hScrollBarTime.Maximum;
                if (scrollmin > 1)
                {
                    scrollmin = 1;
                }
                scrollmin = (1 - scrollmin);
                this.righthandOffset = new TimeSpan((long)(scrollmin * (DateTime.Now.Ticks - this.earliestData.Ticks)));

                this.pictureBoxGraph.Invalidate();
            }
            catch (Exception ex)
            {
                Form1.MessageText("hScrollbarTime_Scroll failure.\r\nException for " + this.HostName + ": " + ex.ToString());
            }
        }

        private void pictureBoxGraph_DoubleClick(object sender, EventArgs e)
        {
            this.EditSettings();
        }

        private void editTargetSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EditSettings();
        }

        /// <summary>
        /// Opens the config dialog on the current data. Only OK copies its values back, and the
        /// label is refreshed because the alias may have changed.
        /// </summary>
        private void EditSettings()
        {
            HostConfigForm dlg = new HostConfigForm(this.hostControlData);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.hostControlData.SetValuesFromDialog(dlg);
                this.HostAlias = this.hostControlData.hostAlias;
            }
        }

        /// <summary>
        /// Yes removes the saved file and No saves it first. Both stop the worker and dispose the
        /// control; Cancel changes nothing.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult deleteData = MessageBox.Show("Delete all saved data for " + this.HostAlias + "?\r\n(Yes to delete data, No to retain it for when you add that host back to the list.)", "Stored Data", MessageBoxButtons.YesNoCancel);
            if (deleteData == DialogResult.Yes)
            {
                this.Shutdown = true;
                File.Delete(this.DataFileName);
                this.Dispose();
            }
            else if (deleteData == DialogResult.No)
            {
                this.Shutdown = true;
                this.SaveData();
                this.Dispose();
            }
        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Moves this control one place earlier in the parent's child order, then rewrites the
            // saved host list to match.
            int ctrlIndex = this.Parent.Controls.IndexOf(this);
            if (ctrlIndex > 0)
            {
                this.Parent.Controls.SetChildIndex(this, ctrlIndex - 1);
            }
            this.Parent.Invalidate();
            this.RebuildHostNames();
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int ctrlIndex = this.Parent.Controls.IndexOf(this);
            if (ctrlIndex < (this.Parent.Controls.Count - 1))
            {
                this.Parent.Controls.SetChildIndex(this, ctrlIndex + 1);
            }
            this.Parent.Invalidate();
            this.RebuildHostNames();
        }

        /// <summary>
        /// Rebuilds Settings.Default.HostNames from the parent's children in their current order.
        /// Every child must be a HostControl, because the loop casts each one.
        /// </summary>
        private void RebuildHostNames()
        {
            // This is because we are currently passing host names as strings 
            // everywhere, and not the HostControl object itself

            Settings.Default.HostNames.Clear();
            foreach (HostControl thisControl in this.Parent.Controls)
            {
                Settings.Default.HostNames.Add(thisControl.HostName);
            }
        }

        /// <summary>
        /// Disposes the components container, which owns the context menu, before the base
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls: a graph picture box, a time scroll bar, a header table with
        /// six 55-pixel stat columns right of a stretching first column, and a name label laid over
        /// the graph. The shared context menu is attached to the graph, scroll bar and header.
        /// DoWork is wired here, so constructors must call this before RunWorkerAsync. The scroll
        /// bar's Maximum of 1000 is the scale that AdjustTimeScrollSize and the scroll handler work
        /// against.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.pictureBoxGraph = new PictureBox();            
            this.contextMenuStripEditHost = new ContextMenuStrip(this.components);
            editTargetSettingsToolStripMenuItem = new ToolStripMenuItem();
            deleteToolStripMenuItem = new ToolStripMenuItem();
            moveUpToolStripMenuItem = new ToolStripMenuItem();
            moveDownToolStripMenuItem = new ToolStripMenuItem();
            this.hScrollBarTime = new HScrollBar();
            this.backgroundWorkerPingProcessor = new BackgroundWorker();
            this.tableLayoutPanelHeader = new TableLayoutPanel();
            this.labelKBPerSecond = new Label();
            this.labelLossPercent = new Label();
            this.labelMaximum = new Label();
            this.labelMinimum = new Label();
            this.labelAverage = new Label();
            this.labelLast = new Label();
            this.labelHostName = new Label();
            this.helpProviderHostControl = new HelpProvider();
            ((ISupportInitialize)(this.pictureBoxGraph)).BeginInit();
            this.contextMenuStripEditHost.SuspendLayout();
            this.tableLayoutPanelHeader.SuspendLayout();
            base.SuspendLayout();
            this.pictureBoxGraph.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBoxGraph.BackColor = Color.White;
            this.pictureBoxGraph.BorderStyle = BorderStyle.Fixed3D;
            this.pictureBoxGraph.ContextMenuStrip = this.contextMenuStripEditHost;
            this.helpProviderHostControl.SetHelpString(this.pictureBoxGraph, "This area shows a graph of the actual ping values, and of the estimated bandwidth for the connection.");
            this.pictureBoxGraph.Location = new Point(3, 19);
            this.pictureBoxGraph.Name = "pictureBoxGraph";
            this.helpProviderHostControl.SetShowHelp(this.pictureBoxGraph, true);
            this.pictureBoxGraph.Size = new Size(549, 107);
            this.pictureBoxGraph.TabIndex = 0;
            this.pictureBoxGraph.TabStop = false;
            this.pictureBoxGraph.DoubleClick += new EventHandler(this.pictureBoxGraph_DoubleClick);
            this.pictureBoxGraph.Paint += new PaintEventHandler(this.pictureBoxGraph_Paint);
            this.pictureBoxGraph.Resize += new EventHandler(this.pictureBoxGraph_Resize);
            this.contextMenuStripEditHost.Items.AddRange(new ToolStripItem[] { editTargetSettingsToolStripMenuItem, deleteToolStripMenuItem, moveUpToolStripMenuItem, moveDownToolStripMenuItem });
            this.contextMenuStripEditHost.Name = "contextMenuStripEditHost";
            this.contextMenuStripEditHost.Size = new Size(181, 92);
            editTargetSettingsToolStripMenuItem.Name = "editTargetSettingsToolStripMenuItem";
            editTargetSettingsToolStripMenuItem.Size = new Size(180, 22);
            editTargetSettingsToolStripMenuItem.Text = "&Edit Target Settings";
            editTargetSettingsToolStripMenuItem.Click += new EventHandler(this.editTargetSettingsToolStripMenuItem_Click);
            deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            deleteToolStripMenuItem.Size = new Size(180, 22);
            deleteToolStripMenuItem.Text = "&Delete";
            deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
            moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
            moveUpToolStripMenuItem.Size = new Size(180, 22);
            moveUpToolStripMenuItem.Text = "Move &Up";
            moveUpToolStripMenuItem.Click += new EventHandler(this.moveUpToolStripMenuItem_Click);
            moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            moveDownToolStripMenuItem.Size = new Size(180, 22);
            moveDownToolStripMenuItem.Text = "Move &Down";
            moveDownToolStripMenuItem.Click += new EventHandler(this.moveDownToolStripMenuItem_Click);
            this.hScrollBarTime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.hScrollBarTime.ContextMenuStrip = this.contextMenuStripEditHost;
            this.hScrollBarTime.LargeChange = 100;
            this.hScrollBarTime.Location = new Point(3, 129);
            this.hScrollBarTime.Maximum = 1000;
            this.hScrollBarTime.Name = "hScrollBarTime";
            this.hScrollBarTime.Size = new Size(549, 17);
            this.hScrollBarTime.TabIndex = 1;
            this.hScrollBarTime.Value = 1;
            this.hScrollBarTime.Scroll += new ScrollEventHandler(this.hScrollBarTime_Scroll);
            this.backgroundWorkerPingProcessor.DoWork += new DoWorkEventHandler(this.backgroundWorkerPingProcessor_DoWork);
            this.tableLayoutPanelHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanelHeader.ColumnCount = 7;
            this.tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55f));
            this.tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55f));
            this.tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55f));
            this.tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55f));
            this.tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55f));
            this.tableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55f));
            this.tableLayoutPanelHeader.ContextMenuStrip = this.contextMenuStripEditHost;
            this.tableLayoutPanelHeader.Controls.Add(this.labelKBPerSecond, 6, 0);
            this.tableLayoutPanelHeader.Controls.Add(this.labelLossPercent, 5, 0);
            this.tableLayoutPanelHeader.Controls.Add(this.labelMaximum, 4, 0);
            this.tableLayoutPanelHeader.Controls.Add(this.labelMinimum, 3, 0);
            this.tableLayoutPanelHeader.Controls.Add(this.labelAverage, 2, 0);
            this.tableLayoutPanelHeader.Controls.Add(this.labelLast, 1, 0);
            this.tableLayoutPanelHeader.Location = new Point(0, 3);
            this.tableLayoutPanelHeader.Name = "tableLayoutPanelHeader";
            this.tableLayoutPanelHeader.RowCount = 1;
            this.tableLayoutPanelHeader.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanelHeader.Size = new Size(555, 17);
            this.tableLayoutPanelHeader.TabIndex = 4;
            this.labelKBPerSecond.AutoSize = true;
            this.labelKBPerSecond.Location = new Point(503, 0);
            this.labelKBPerSecond.Name = "labelKBPerSecond";
            this.labelKBPerSecond.Size = new Size(45, 13);
            this.labelKBPerSecond.TabIndex = 4;
            this.labelKBPerSecond.Text = "KB/Sec";
            this.labelLossPercent.AutoSize = true;
            this.labelLossPercent.Location = new Point(448, 0);
            this.labelLossPercent.Name = "labelLossPercent";
            this.labelLossPercent.Size = new Size(40, 13);
            this.labelLossPercent.TabIndex = 4;
            this.labelLossPercent.Text = "Loss %";
            this.labelMaximum.AutoSize = true;
            this.labelMaximum.Location = new Point(393, 0);
            this.labelMaximum.Name = "labelMaximum";
            this.labelMaximum.Size = new Size(27, 13);
            this.labelMaximum.TabIndex = 4;
            this.labelMaximum.Text = "Max";
            this.labelMinimum.AutoSize = true;
            this.labelMinimum.Location = new Point(338, 0);
            this.labelMinimum.Name = "labelMinimum";
            this.labelMinimum.Size = new Size(24, 13);
            this.labelMinimum.TabIndex = 4;
            this.labelMinimum.Text = "Min";
            this.labelAverage.AutoSize = true;
            this.labelAverage.Location = new Point(283, 0);
            this.labelAverage.Name = "labelAverage";
            this.labelAverage.Size = new Size(26, 13);
            this.labelAverage.TabIndex = 4;
            this.labelAverage.Text = "Avg";
            this.labelLast.AutoSize = true;
            this.labelLast.Location = new Point(228, 0);
            this.labelLast.Name = "labelLast";
            this.labelLast.Size = new Size(27, 13);
            this.labelLast.TabIndex = 1;
            this.labelLast.Text = "Last";
            this.labelHostName.AutoSize = true;
            this.labelHostName.BackColor = Color.White;
            this.labelHostName.Location = new Point(5, 21);
            this.labelHostName.Name = "labelHostName";
            this.labelHostName.Size = new Size(60, 13);
            this.labelHostName.TabIndex = 0;
            this.labelHostName.Text = "Host Name";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.labelHostName);
            base.Controls.Add(this.tableLayoutPanelHeader);
            base.Controls.Add(this.hScrollBarTime);
            base.Controls.Add(this.pictureBoxGraph);
            base.DoubleBuffered = true;
            base.Name = "HostControl";
            base.Size = new Size(555, 146);
            ((ISupportInitialize)(this.pictureBoxGraph)).EndInit();
            this.contextMenuStripEditHost.ResumeLayout(false);
            this.tableLayoutPanelHeader.ResumeLayout(false);
            this.tableLayoutPanelHeader.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
