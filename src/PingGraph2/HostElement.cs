/*
 * Holds the monitoring state for one host: its resolved DNS entry, ping interval, thresholds and
 * three lists of myPingInfo entries for queued, sent and received pings. TestForPing adds a ping
 * to the pending list when the newest known ping is older than frequency. RebuildHostStats trims
 * the received history and writes the latest received entry into this host's ListView row.
 * GetPingMax and GetBandwidthMax scan the received list over a time window set by
 * DataStore.timeWindow and DataStore.timeDelay to give peak values. Down and Slow send an email
 * through Emailer only when they change from false to true.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Net;

namespace PingGraph2
{
	public class HostElement
	{
		public IPHostEntry hostEntry = new IPHostEntry();
		public TimeSpan frequency = new System.TimeSpan();

		/// <summary>
		/// In each list the last element is treated as the newest entry.
		/// </summary>
		public ArrayList pendingPingInfo = new ArrayList();
		public ArrayList sentPingInfo = new ArrayList();		
		public ArrayList receivedPingInfo = new ArrayList();

		public bool bActive = true;
		/// <summary>
		/// Milliseconds, compared against the whole-number average ping.
		/// </summary>
		public int iWarningThreshold = 300;
		/// <summary>
		/// TrimData waits until the received list holds more than iHistoryMax entries, then cuts it
		/// back to iHistoryMin: 3001 entries lose the 1001 oldest, leaving 2000.
		/// </summary>
		public int iHistoryMin = 2000;
		public int iHistoryMax = 3000;
		public int iPingSize = 16;
		public int iPingMax = 1024;


		private string strAlias = "";
		private string strName = "";
		public bool bGraphed;
		public bool bDirty;
		private bool bDown;
		private bool bSlow;
		public string Alias 
		{
			get
			{
				return strAlias;
			}
			set
			{
				strAlias = value;
			}
		}
		/// <summary>
		/// Assigning the current value does nothing. A failed lookup shows a message but still
		/// stores the name and keeps the old hostEntry. Both paths clear all three lists, so
		/// statistics restart for the new host.
		/// </summary>
		public string Name 
		{
			get
			{
				return strName;
			}
			set
			{
				if (value == strName) return;

				try
				{
					IPHostEntry newEntry = Dns.GetHostEntry(value);
					strName = value;
					hostEntry = newEntry; 

					// skip to newest one in time
					pendingPingInfo.Clear();
					receivedPingInfo.Clear();
					sentPingInfo.Clear();
				}
				catch
				{
					string strTemp = "Failed to look up host name " + value;
					// The alias is mentioned only when it differs from the name being looked up.
					if (value != strAlias) strTemp += ", graphed as '" + strAlias + "'";
					MessageBox.Show(strTemp, "Error", MessageBoxButtons.OK);

					strName = value;

					// skip to newest one in time
					pendingPingInfo.Clear();
					receivedPingInfo.Clear();
					sentPingInfo.Clear();
				}
			}
		}
		/// <summary>
		/// Emails only on the change from not down to down; further true assignments stay silent
		/// until false is assigned.
		/// </summary>
		public bool Down
		{
			get
			{
				return bDown;
			}
			set
			{
				if (!bDown && value)
				{
					string strTemp = "PingGraph has detected that this host can not be reached:\r\n";
					strTemp += Name + " (Alias = " + Alias + ")\r\n\r\n";
					strTemp += DateTime.Now.ToLongTimeString() + "\r\n";
					strTemp += DateTime.Now.ToLongDateString() + "\r\n\r\n";
					strTemp += "This message will only be repeated after the host becomes reachable once again.\r\n";
					Emailer.Send (strTemp);
				}
				bDown = value;
			}
		}
		/// <summary>
		/// Setting true while false reads the last received entry, so receivedPingInfo must not be
		/// empty then, or the index -1 throws.
		/// </summary>
		public bool Slow
		{
			get
			{
				return bSlow;
			}
			set
			{
				if (!bSlow && value)
				{
					int last = receivedPingInfo.Count - 1;
					int average = (int)((myPingInfo)receivedPingInfo[last]).fAveragePing;
					string strTemp = "PingGraph has detected that this host has exceeded its warning ping time threshold:\r\n";
					strTemp += Name + " (Alias = " + Alias + ")\r\n";
					strTemp += "Threshold = " + iWarningThreshold.ToString() + " milliseconds.\r\n";
					strTemp += "Current average = " + average + " milliseconds.\r\n\r\n";
					strTemp += DateTime.Now.ToLongTimeString() + "\r\n";
					strTemp += DateTime.Now.ToLongDateString() + "\r\n\r\n";
					strTemp += "This message will only be repeated after the ping average has gone back above the threshold.\r\n";
					Emailer.Send (strTemp);
				}
				bSlow = value;
			}
		}
		
		/// <summary>
		/// Looks at the newest entry of the first non-empty list, in the order pending, sent,
		/// received. With frequency 1 s and that entry queued at 10:00:00.5, a call at 10:00:02
		/// finds a ping due. With all lists empty a ping is due at once. A new ping is queued only
		/// when nothing is pending.
		/// </summary>
		public void TestForPing()
		{
		
			bool pingDue = true;

			if (pendingPingInfo.Count > 0)
			{
				myPingInfo ping = (myPingInfo)pendingPingInfo[pendingPingInfo.Count-1];
				pingDue = System.DateTime.Now.Subtract(frequency) > ping.timeQueued;
			}
			else if (sentPingInfo.Count > 0)
			{
				myPingInfo ping = (myPingInfo)sentPingInfo[sentPingInfo.Count-1];
				pingDue = System.DateTime.Now.Subtract(frequency) > ping.timeQueued;
			}
			else if (receivedPingInfo.Count > 0)
			{
				myPingInfo ping = (myPingInfo)receivedPingInfo[receivedPingInfo.Count-1];
				pingDue = System.DateTime.Now.Subtract(frequency) > ping.timeQueued;
			}

			if (pingDue && pendingPingInfo.Count == 0)
			{
				myPingInfo ping = new myPingInfo();
				ping.timeQueued = System.DateTime.Now;
				ping.iSize = iPingSize;
				pendingPingInfo.Add(ping);
			}
		}

		/// <summary>
		/// Compares each item's Tag with this instance by reference and returns null when no row
		/// matches.
		/// </summary>
		public ListViewItem GetMatchingItem(ListView list)
		{
			foreach (ListViewItem item in list.Items)
			{
				if (this == (HostElement)item.Tag)
				{
					return item;
				}
			}
			return null;
		}
		
		private void TrimData()
		{
			if (receivedPingInfo.Count > iHistoryMax)
				receivedPingInfo.RemoveRange(0, receivedPingInfo.Count - iHistoryMin);
		}

		/// <summary>
		/// With no matching row, item is null and the NullReferenceException is caught, so nothing
		/// is updated. Rows are padded to seven sub-items for columns 0 to 6.
		/// </summary>
		public void RebuildHostStats(ListView list)
		{
			if (list.Items.Count == 0) return;

			TrimData();

			try
			{
				ListViewItem item = GetMatchingItem(list);
				while (item.SubItems.Count < 7)
				{
					item.SubItems.Add("");
				}

				if (receivedPingInfo.Count > 0)
				{
					int iLast = receivedPingInfo.Count-1;
					myPingInfo ping = (myPingInfo)receivedPingInfo[iLast];

					item.SubItems[1].ForeColor = System.Drawing.Color.Blue;
					item.SubItems[6].ForeColor = System.Drawing.Color.Green;
					item.SubItems[1].Text = ((int)(ping.Duration().TotalMilliseconds)).ToString();
					item.SubItems[2].Text = ((int)ping.fAveragePing).ToString();
					item.SubItems[3].Text = ((int)ping.fMinPing).ToString();
					item.SubItems[4].Text = ((int)ping.fMaxPing).ToString();
					// fPacketLoss is a fraction: 0.25 shows as "25%".
					item.SubItems[5].Text = ((int)(ping.fPacketLoss * 100)).ToString() + "%";

					if (ping.fAverageBandwidth > 0)
						item.SubItems[6].Text = ((int)ping.fAverageBandwidth).ToString();
					else
						item.SubItems[6].Text = "Very Fast";

					// Any packet loss colours the row red ahead of the yellow threshold check.
					if (ping.fPacketLoss > 0)
						item.SubItems[0].BackColor = System.Drawing.Color.Red;
					else if (((int)ping.fAveragePing) > iWarningThreshold)
						item.SubItems[0].BackColor = System.Drawing.Color.Yellow;
					else
						item.SubItems[0].BackColor = System.Drawing.SystemColors.Window;
				}
			}
			catch (NullReferenceException )
			{
			}

		}

		/// <summary>
		/// Assumes entries are in time order: it stops at the first entry newer than now minus
		/// timeDelay and skips entries older than now minus timeWindow minus timeDelay. With a 60 s
		/// window and a 5 s delay, it covers pings received 65 to 5 seconds ago. It returns zero
		/// when none qualify.
		/// </summary>
		public TimeSpan GetPingMax()
		{
			TimeSpan max = new System.TimeSpan(0);
			try
			{
				foreach (myPingInfo entry in receivedPingInfo)
				{
					if (entry.timeReceived > System.DateTime.Now.Subtract(DataStore.timeDelay))
						break;

					if (entry.timeReceived < System.DateTime.Now.Subtract(DataStore.timeWindow).Subtract(DataStore.timeDelay))
						continue;

					if (entry.Duration() > max)
						max = entry.Duration();
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.ToString(), "Exception");
			}
			return max;
		}
		/// <summary>
		/// Uses the same time window as GetPingMax and returns 0 when no entry qualifies.
		/// </summary>
		public float GetBandwidthMax()
		{
			float max = 0;
			try
			{
				foreach (myPingInfo entry in receivedPingInfo)
				{
					if (entry.timeReceived > System.DateTime.Now.Subtract(DataStore.timeDelay))
						break;

					if (entry.timeReceived < System.DateTime.Now.Subtract(DataStore.timeWindow).Subtract(DataStore.timeDelay))
						continue;

					if (entry.fAverageBandwidth > max)
						max = entry.fAverageBandwidth;
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.ToString(), "Exception");
			}
			return max;
		}
	}
}
