/*
 * Holds the program's settings in static fields and a list of hosts, saves both as XML under the
 * common application data folder, and runs a background thread that pings the hosts. The
 * constructor starts PingThread. On each pass, PingThread moves at most one queued ping per host
 * from pendingPingInfo to sentPingInfo, measures the oldest sent ping with three pings, and
 * appends it to receivedPingInfo with bandwidth and rolling statistics. The UI-facing methods that
 * add, remove, list, save and load hosts lock hostArray.SyncRoot against that thread.
 * ReadDataStore loads key.dat first. Host data is read and saved only when the key passes
 * SetupRegistered.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;

namespace PingGraph2
{
	/// <summary>
	/// Summary description for DataStore.
	/// </summary>
	public class DataStore
	{
		/// <summary>
		/// Holds HostElement objects. Adds, removals and UI scans lock its SyncRoot because
		/// PingThread changes the hosts' ping lists from its own thread.
		/// </summary>
		public System.Collections.ArrayList hostArray = new System.Collections.ArrayList();
		/// <summary>
		/// Set only by SetupRegistered, and read through Registered together with bSetupDone.
		/// </summary>
		static bool bRegistered = false;

		/// <summary>
		/// Zero writes ping times to host.xml as raw tick counts; any other value writes them as
		/// formatted text. ReadDataStore decodes the Ping elements using the value it has just read
		/// from the Global element.
		/// </summary>
		static int iDateFormat = 0;
		/// <summary>
		/// Bounds the rolling window in PingThread: the walk back through received pings stops once
		/// this many pings with bandwidth under 1000 have been counted.
		/// </summary>
		static int iAverage = 20;
		/// <summary>
		/// Passed as the last argument to every Ping.PingViaEXE call. A zero read from host.xml
		/// keeps the current value.
		/// </summary>
		static int iMaxPing = 5000;
		/// <summary>
		/// Saved and reloaded as a tick count; the default is one hour.
		/// </summary>
		public static System.TimeSpan	timeWindow = new System.TimeSpan(1, 0, 0);
		public static System.TimeSpan	timeDelay = new System.TimeSpan(0);
		public static string strKey = "";
		public static System.Drawing.Color colorPing = System.Drawing.Color.Blue;
		public static System.Drawing.Color colorBandwidth = System.Drawing.Color.Green;
		/// <summary>
		/// Cleared at the start of SetupRegistered and set only after a key of at least 20
		/// characters has been checked, so a short key leaves Registered false.
		/// </summary>
		static bool bSetupDone = false;
		public static bool bIconic = false;
		public static bool bAutoUpdate = true;
		public static string strServer = "";
		public static string strTo = "PingGraph@localhost";
		public static string strFrom = "PingGraph@localhost";
		public static string strSubject = "PingGraph Automated Alert";
		public static bool bEmailThreshold = false;
		public static bool bEmailUnreachable = true;
		public static bool bVerifyExit = true;
		/// <summary>
		/// Set to the current time at the start of every read and write attempt, even one that
		/// returns without writing.
		/// </summary>
		public static DateTime timeSaved = new DateTime(0);

		/// <summary>
		/// ReadDataStore resets a range below 10 to dynamic with a range of 100.
		/// </summary>
		static bool bVRangeDynamic = true;
		static int iVRange = 100;
		public static bool VRangeDynamic
		{
			get
			{
				return bVRangeDynamic;
			}
			set
			{
				bVRangeDynamic = value;
			}
		}
		public static int VRange
		{
			get
			{
				return iVRange;
			}
			set
			{
				iVRange = value;
			}
		}
		/// <summary>
		/// Bandwidth counterpart of the vertical range above, with the same reset below 10 on load.
		/// </summary>
		static bool bVBRangeDynamic = true;
		static int iVBRange = 100;
		public static bool VBRangeDynamic
		{
			get
			{
				return bVBRangeDynamic;
			}
			set
			{
				bVBRangeDynamic = value;
			}
		}
		public static int VBRange
		{
			get
			{
				return iVBRange;
			}
			set
			{
				iVBRange = value;
			}
		}
		/// <summary>
		/// Saved as written, but read back through Convert.ToInt16.
		/// </summary>
		public static int windowWidth;
		public static int windowHeight;
		public static int MaxPing
		{
			get
			{
				return iMaxPing;
			}
			set
			{
				iMaxPing = value;
			}
		}
		/// <summary>
		/// True only after SetupRegistered has checked a key of at least 20 characters and accepted
		/// it.
		/// </summary>
		public static bool Registered
		{
			get
			{
				return (bRegistered && bSetupDone);
			}
		}
		public static string RegCode
		{
			get
			{
				return strKey;
			}
			set
			{
				strKey = value;
			}
		}
		/// <summary>
		/// Keys shorter than 20 characters fail at once. Otherwise the first ten characters are
		/// hashed with SHA-1, and the first five hash bytes become ten uppercase hex digits. The
		/// key is accepted only if it equals those ten characters followed by that hex, so an
		/// accepted key is exactly 20 characters long.
		/// </summary>
		public static void SetupRegistered()
		{
			bSetupDone = false;
			if (strKey.Length < 20)
			{
				bRegistered = false;
				return;
			}
			ASCIIEncoding enc = new ASCIIEncoding();
			System.Security.Cryptography.SHA1 sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();

			string str = strKey.Substring(0, 10);
			string temp = "";
			byte[] bytes;

			bytes = sha.ComputeHash(enc.GetBytes(str));
			for (int n=0; n<5; n++)
			{
				// The format pads to width two with a space, so byte 0x0A gives " A". The Replace
				// below turns that into "0A".
				temp = temp + String.Format("{0,2:X}", bytes[n]);
			}
			temp = temp.Replace(" ", "0");
			if (strKey == (str + temp))
			{
				bRegistered = true;
			}
			else
			{
				bRegistered = false;
				// A rejected key is emptied, so RegCode reads back as empty afterwards.
				strKey = "";
			}
			bSetupDone = true;
		}
		public static int DateFormat
		{
			get
			{
				return iDateFormat;
			}
			set
			{
				iDateFormat = value;
			}
		}
		public static int Average
		{
			get
			{
				return iAverage;
			}
			set
			{
				iAverage = value;
			}
		}
		/// <summary>
		/// The ping thread starts as soon as the store is built and loops forever. It is not marked
		/// as a background thread, so it keeps the process alive until KillThread aborts it.
		/// </summary>
		public DataStore()
		{
			pingWorkerThread = new ThreadStart(PingThread);
			thread = new Thread(pingWorkerThread);
			thread.Start();
		}
		private ThreadStart pingWorkerThread;
		private Thread thread;
		public void KillThread()
		{
			thread.Abort();
		}
		/// <summary>
		/// The host is added to hostArray through SetupHostElement even when its name can't be
		/// resolved.
		/// </summary>
		public HostElement AddHost(StatusBar statusBar, string strName, string strAlias, TimeSpan frequency)
		{
			statusBar.Panels[0].Text = "Adding host...";

			HostElement	host = new HostElement();
			host.Name = strName;
			host.Alias = strAlias;
			host.frequency = frequency;
			SetupHostElement(host);

			statusBar.Panels[0].Text = "Ready";
			return host;
		}
		/// <summary>
		/// Resolves the name through DNS and appends the host under the lock. On failure, a message
		/// names the host and its alias, hostEntry is left unset, and the host is appended anyway.
		/// </summary>
		private void SetupHostElement(HostElement host)
		{
			try
			{
				host.hostEntry = Dns.GetHostEntry(host.Name);
				lock(hostArray.SyncRoot)
				{
					hostArray.Add(host);
				}
			}
			catch
			{
				string	strError = "Failed to look up host name " + host.Name;
				if (host.Name != host.Alias)
				{
					strError += ", graphed as '" + host.Alias + "'";
				}
				MessageBox.Show(strError, "Error");
				lock(hostArray.SyncRoot)
				{
					hostArray.Add(host);
				}
			}
		}
		/// <summary>
		/// Removes the first host whose Name matches exactly; a name with no match leaves the list
		/// unchanged. The break is needed because changing an ArrayList during foreach makes the
		/// enumerator throw on its next step. Status bar writes are wrapped in empty catches so a
		/// missing panel doesn't stop the removal.
		/// </summary>
		public void RemoveHost(StatusBar statusBar, string strName)
		{
			try
			{
				statusBar.Panels[0].Text = "Removing host...";
			}
			catch{}
			lock(this.hostArray.SyncRoot)
			{
				foreach (HostElement host in this.hostArray)
				{
					if (strName == host.Name)
					{
						this.hostArray.Remove(host);
						break;
					}
				}
			}
			try
			{
				statusBar.Panels[0].Text = "Ready";
			}
			catch{}
		}
		/// <summary>
		/// Takes no lock; the ArrayList's own check rejects an out-of-range index.
		/// </summary>
		public HostElement GetHost(int index)
		{
			return ((HostElement)(this.hostArray[index]));
		}
		/// <summary>
		/// Clears the list view, then adds one item per host, checked if the host is graphed, with
		/// Tag pointing back to the HostElement. Each host then adds its own stats to the list. The
		/// lock keeps hosts from being added or removed during the scan.
		/// </summary>
		public void RebuildHosts(StatusBar statusBar, ListView list)
		{
			try
			{
				statusBar.Panels[0].Text = "Rebuilding host list...";
			}
			catch{}
			list.Items.Clear();
			lock(this.hostArray.SyncRoot)
			{
				foreach (HostElement host in this.hostArray)
				{
					ListViewItem	lvi = new ListViewItem(host.Alias);
					lvi.Tag = host;
					lvi.Checked = host.bGraphed;

					list.Items.Add(lvi);
					host.RebuildHostStats(list);
				}
			}
			try
			{
				statusBar.Panels[0].Text = "Ready";
			}
			catch
			{}
		}
		/// <summary>
		/// Returns true once host.xml has been written whole. A failure shows its message.
		/// </summary>
		public bool WriteDataStore(StatusBar statusBar)
		{
			bool bWritten = false;
			timeSaved = DateTime.Now;
			if (!Registered)
			{
				return false;
			}
			try
			{
				statusBar.Panels[0].Text = "Writing data...";
			}
			catch{}
			lock(hostArray.SyncRoot)
			{
				ASCIIEncoding enc = new ASCIIEncoding();
				string strAppData = Application.CommonAppDataPath;
				// OpenWrite doesn't truncate, so SetLength(0) keeps old bytes from a longer key
				// from trailing the new one. ASCII gives one byte per character, so strKey.Length
				// is the byte count.
				FileStream streamKey = File.OpenWrite(strAppData + @"\key.dat");
				streamKey.SetLength(0);
				streamKey.Write(enc.GetBytes(strKey), 0, strKey.Length);
				streamKey.Close();
				// The outer catch handles failure to create the writer. The inner catch reports a
				// failure partway through, and the writer is still closed after it. bWritten
				// becomes true only after the root element has been closed.
				try
				{
					XmlTextWriter writer = new XmlTextWriter(strAppData + @"\host.xml", System.Text.Encoding.Default);
					try
					{
						// Layout: a PingGraph root, one Global element of settings, then one Host
						// element per host holding a Ping element for each received ping.
						// ReadDataStore depends on this order, since Ping elements attach to the
						// Host read before them.
						writer.WriteStartElement("PingGraph");
						writer.WriteWhitespace("\n");

						writer.WriteStartElement("Global");
						writer.WriteAttributeString("Average", iAverage.ToString());
						writer.WriteAttributeString("DateFormat", iDateFormat.ToString());
						writer.WriteAttributeString("MaxPing", iMaxPing.ToString());
						// TimeSpans are stored as tick counts and read back with Convert.ToInt64.
						writer.WriteAttributeString("Window", timeWindow.Ticks.ToString());
						writer.WriteAttributeString("Width", windowWidth.ToString());
						writer.WriteAttributeString("Height", windowHeight.ToString());
						writer.WriteAttributeString("PingColorR", colorPing.R.ToString());
						writer.WriteAttributeString("PingColorG", colorPing.G.ToString());
						writer.WriteAttributeString("PingColorB", colorPing.B.ToString());
						writer.WriteAttributeString("PingColorA", colorPing.A.ToString());
						writer.WriteAttributeString("BandwidthColorR", colorBandwidth.R.ToString());
						writer.WriteAttributeString("BandwidthColorG", colorBandwidth.G.ToString());
						writer.WriteAttributeString("BandwidthColorB", colorBandwidth.B.ToString());
						writer.WriteAttributeString("BandwidthColorA", colorBandwidth.A.ToString());
						writer.WriteAttributeString("EmailFrom", strFrom);
						writer.WriteAttributeString("EmailServer", strServer);
						writer.WriteAttributeString("EmailSubject", strSubject);
						writer.WriteAttributeString("EmailTo", strTo);
						writer.WriteAttributeString("Iconic", bIconic.ToString());
						writer.WriteAttributeString("AutoUpdate", bAutoUpdate.ToString());
						writer.WriteAttributeString("EmailThreshold", bEmailThreshold.ToString());
						writer.WriteAttributeString("EmailUnreachable", bEmailUnreachable.ToString());
						writer.WriteAttributeString("VerifyExit", bVerifyExit.ToString());
						writer.WriteAttributeString("VerticalRangeDynamic", bVRangeDynamic.ToString());
						writer.WriteAttributeString("VerticalRange", iVRange.ToString());
						writer.WriteAttributeString("VerticalBandwidthRangeDynamic", bVBRangeDynamic.ToString());
						writer.WriteAttributeString("VerticalBandwidthRange", iVBRange.ToString());
						writer.WriteEndElement();
						writer.WriteWhitespace("\n");

						foreach (HostElement host in hostArray)
						{
							// Unlike the status writes elsewhere, this one isn't wrapped in its
							// own try, so a failure here lands in the catch below and leaves
							// bWritten false.
							statusBar.Panels[0].Text = "Saving " + host.Name;
							writer.WriteStartElement("Host");
							writer.WriteAttributeString("Name", host.Name);
							writer.WriteAttributeString("Alias", host.Alias);
							writer.WriteAttributeString("Freq", host.frequency.Ticks.ToString());
							writer.WriteAttributeString("Graph", host.bGraphed.ToString());
							writer.WriteAttributeString("Active", host.bActive.ToString());
							writer.WriteAttributeString("Warn", host.iWarningThreshold.ToString());
							writer.WriteAttributeString("HistMin", host.iHistoryMin.ToString());
							writer.WriteAttributeString("HistMax", host.iHistoryMax.ToString());
							writer.WriteAttributeString("PingSize", host.iPingSize.ToString());
							writer.WriteAttributeString("PingMax", host.iPingMax.ToString());
							writer.WriteWhitespace("\n");

							foreach (myPingInfo ping in host.receivedPingInfo)
							{
								writer.WriteStartElement("Ping");
								writer.WriteAttributeString("Size", ping.iSize.ToString());
								// "Time" holds the timeout flag, not a time.
								writer.WriteAttributeString("Time", ping.bTimeout.ToString());
								if (iDateFormat == 0)
								{
									writer.WriteAttributeString("Queue", ping.timeQueued.Ticks.ToString());
									writer.WriteAttributeString("Send", ping.timeSent.Ticks.ToString());
									writer.WriteAttributeString("Rcv", ping.timeReceived.Ticks.ToString());
								}
								else
								{
									// Seven fraction digits keep the full tick precision within
									// each second.
									writer.WriteAttributeString("Queue", ping.timeQueued.ToString("yyyy/MM/dd HH:mm:ss.fffffff"));
									writer.WriteAttributeString("Send", ping.timeSent.ToString("yyyy/MM/dd HH:mm:ss.fffffff"));
									writer.WriteAttributeString("Rcv", ping.timeReceived.ToString("yyyy/MM/dd HH:mm:ss.fffffff"));
								}
								writer.WriteAttributeString("Band", ping.fBandwidth.ToString());
								writer.WriteAttributeString("AveBand", ping.fAverageBandwidth.ToString());
								writer.WriteAttributeString("Loss", ping.fPacketLoss.ToString());
								writer.WriteAttributeString("AvePing", ping.fAveragePing.ToString());
								writer.WriteAttributeString("MinPing", ping.fMinPing.ToString());
								writer.WriteAttributeString("MaxPing", ping.fMaxPing.ToString());
								writer.WriteEndElement();
								writer.WriteWhitespace("\n");
							}
							writer.WriteEndElement();
							writer.WriteWhitespace("\n");
						}
						writer.WriteEndElement();
						writer.WriteWhitespace("\n");
						bWritten = true;
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.ToString(), "Exception");
					}
					writer.Close();
				}
				catch (Exception ex)
				{
					bWritten = false;
					MessageBox.Show(ex.ToString(), "Exception");
				}
			}
			try
			{
				statusBar.Panels[0].Text = "Ready";
			}
			catch{}
			return bWritten;
		}
		/// <summary>
		/// Reads key.dat from this version's folder. If that fails, it tries the sibling folders
		/// and stops at the first valid key, which marks a migration. When registered, it then
		/// reads host.xml; during a migration, the newest host.xml among the siblings is used.
		/// After a migration, the data is saved to the current folder and the old folders may be
		/// deleted.
		/// </summary>
		public void ReadDataStore(StatusBar statusBar)
		{
			timeSaved = DateTime.Now;
			try
			{
				statusBar.Panels[0].Text = "Reading data...";
			}
			catch{}
			string	strAppData = Application.CommonAppDataPath;
			bool	bMigrate = false;
			try
			{
				StreamReader	streamKeyRead = File.OpenText(strAppData + @"\key.dat");
				strKey = streamKeyRead.ReadToEnd();
				streamKeyRead.Close();
				SetupRegistered();
			}
			catch
			{
				try
				{
					// CommonAppDataPath ends in a version folder, so cutting at the last backslash
					// gives the parent whose subfolders are searched.
					string	strPath = strAppData.Substring(0, strAppData.LastIndexOf('\\'));
					DirectoryInfo directoryParent = new DirectoryInfo(strPath);
					DirectoryInfo[] hostDirs = directoryParent.GetDirectories("*");
					// A folder without a key.dat throws. That leaves this loop for the empty catch
					// below, so later folders are not tried.
					foreach (DirectoryInfo host in hostDirs)
					{
						// strAppData keeps the folder whose key was accepted; the migration branch
						// below takes its parent again from this path.
						strAppData = host.FullName;
						StreamReader	streamKeyRead = File.OpenText(strAppData + @"\key.dat");
						strKey = streamKeyRead.ReadToEnd();
						streamKeyRead.Close();
						SetupRegistered();
						if (bRegistered)
						{
							break;
						}
					}
					if (bRegistered)
					{
						MessageBox.Show("Registration migrated from a previous version.", "Update");
						bMigrate = true;
					}
				}
				catch
				{}
			}
			// Without an accepted key, no host data is loaded and the settings keep their
			// defaults.
			if (Registered)
			{
				lock(hostArray.SyncRoot)
				{
					try
					{
						if (bMigrate)
						{
							string	strPath = strAppData.Substring(0, strAppData.LastIndexOf('\\'));
							DirectoryInfo directoryParent = new DirectoryInfo(strPath);
							DirectoryInfo[] versionDirs = directoryParent.GetDirectories("*");
							// Starting from the first folder gives strAppData a value even when no
							// folder holds a host.xml.
							strAppData = versionDirs[0].FullName;
							DateTime	newestCreationTime = new DateTime(0);
							foreach (DirectoryInfo versionDir in versionDirs)
							{
								try
								{
									// GetFiles returns an empty array when the file is absent.
									// files[0] then throws, and the empty catch skips that folder.
									FileInfo[] files = versionDir.GetFiles("host.xml");

									// The file's creation time is compared and stored as the
									// running newest.
									if (files[0].CreationTime > newestCreationTime)
									{
										strAppData = versionDir.FullName;
										newestCreationTime = files[0].CreationTime;
									}
								}
								catch
								{
								}
							}
						}
						XmlTextReader reader = new XmlTextReader(strAppData + @"\host.xml");
						try
						{
							// Index of the host added last. Each Ping element is attached to it,
							// and because SetupHostElement always appends, Count - 1 is the new
							// host.
							int			iHostElement = 0;

							// MoveToContent skips whitespace to the next content node. End
							// elements are passed over, start elements are handled by name, and
							// Read advances. The PingGraph root matches no branch.
							while(!reader.EOF)
							{
							  XmlNodeType nType = reader.MoveToContent();
							  if(nType != XmlNodeType.EndElement)
							  {
									if (reader.Name == "Global")
									{
										// Convert.ToInt16 returns 0 for a missing (null) attribute
										// and throws on values above 32767.
										iAverage = Convert.ToInt16(reader.GetAttribute("Average"));
										iDateFormat = Convert.ToInt16(reader.GetAttribute("DateFormat"));

										// Zero, including a missing attribute, keeps the current
										// iMaxPing.
										int	temp = Convert.ToInt16(reader.GetAttribute("MaxPing"));
										iMaxPing = (temp == 0)? iMaxPing : temp;
										timeWindow = new System.TimeSpan(Convert.ToInt64(reader.GetAttribute("Window")));
										windowWidth  = Convert.ToInt16(reader.GetAttribute("Width"));
										windowHeight = Convert.ToInt16(reader.GetAttribute("Height"));
										colorPing = System.Drawing.Color.FromArgb(
											Convert.ToInt16(reader.GetAttribute("PingColorA")),
											Convert.ToInt16(reader.GetAttribute("PingColorR")),
											Convert.ToInt16(reader.GetAttribute("PingColorG")),
											Convert.ToInt16(reader.GetAttribute("PingColorB")));
										colorBandwidth = System.Drawing.Color.FromArgb(
											Convert.ToInt16(reader.GetAttribute("BandwidthColorA")),
											Convert.ToInt16(reader.GetAttribute("BandwidthColorR")),
											Convert.ToInt16(reader.GetAttribute("BandwidthColorG")),
											Convert.ToInt16(reader.GetAttribute("BandwidthColorB")));
										strFrom = reader.GetAttribute("EmailFrom");
										strServer = reader.GetAttribute("EmailServer");
										strSubject = reader.GetAttribute("EmailSubject");
										strTo = reader.GetAttribute("EmailTo");
										bEmailThreshold = Convert.ToBoolean(reader.GetAttribute("EmailThreshold"));
										bEmailUnreachable = Convert.ToBoolean(reader.GetAttribute("EmailUnreachable"));
										bVerifyExit = Convert.ToBoolean(reader.GetAttribute("VerifyExit"));
										string	text = reader.GetAttribute("Iconic");
										text = text.ToLower();
										// Lowercasing accepts the "True" that bool.ToString
										// writes.
										bIconic = (text == "true")? true : false;
										// A file without AutoUpdate leaves automatic updating on.
										text = reader.GetAttribute("AutoUpdate");
										if (text != null)
										{
											text = text.ToLower();
											bAutoUpdate = (text == "true")? true : false;
										}
										else
										{
											bAutoUpdate = true;
										}
										bVRangeDynamic = Convert.ToBoolean(reader.GetAttribute("VerticalRangeDynamic"));
										iVRange = Convert.ToInt16(reader.GetAttribute("VerticalRange"));
										// A range below 10, including a missing attribute read as
										// 0, falls back to a dynamic range of 100.
										if (VRange < 10)
										{
											bVRangeDynamic = true;
											iVRange = 100;
										}
										bVBRangeDynamic = Convert.ToBoolean(reader.GetAttribute("VerticalBandwidthRangeDynamic"));
										iVBRange = Convert.ToInt16(reader.GetAttribute("VerticalBandwidthRange"));
										if (VBRange < 10)
										{
											bVBRangeDynamic = true;
											iVBRange = 100;
										}
									}
									else if (reader.Name == "Host")
									{
										HostElement	host = new HostElement();
										host.Name = reader.GetAttribute("Name");
										host.Alias = reader.GetAttribute("Alias");
										host.frequency = new System.TimeSpan(Convert.ToInt64(reader.GetAttribute("Freq")));
										host.bGraphed = Convert.ToBoolean(reader.GetAttribute("Graph"));
										host.bActive = Convert.ToBoolean(reader.GetAttribute("Active"));
										host.iWarningThreshold = Convert.ToInt16(reader.GetAttribute("Warn"));
										host.iHistoryMin = Convert.ToInt16(reader.GetAttribute("HistMin"));
										host.iHistoryMax = Convert.ToInt16(reader.GetAttribute("HistMax"));
										// A PingSize that fails to parse becomes 0. The check
										// below then turns any value under 8 into 16; for example,
										// "3" becomes 16.
										try
										{
											host.iPingSize = Convert.ToInt16(reader.GetAttribute("PingSize"));
										}
										catch
										{
											host.iPingSize = 0;
										}
										if (host.iPingSize < 8)
										{
											host.iPingSize = 16;
										}
										host.iPingMax = Convert.ToInt16(reader.GetAttribute("PingMax"));
										// A PingMax under 512, including a missing one read as 0,
										// becomes 768.
										if (host.iPingMax < 512)
										{
											host.iPingMax = 768;
										}

										// Every loaded host is resolved through DNS again; a
										// failed lookup shows a message but still loads the host.
										SetupHostElement(host);
										iHostElement = hostArray.Count - 1;
										statusBar.Panels[0].Text = "Loading " + host.Name;
									}
									else if (reader.Name == "Ping")
									{
										myPingInfo	ping = new myPingInfo();
										ping.iSize = Convert.ToInt16(reader.GetAttribute("Size"));
										ping.bTimeout = Convert.ToBoolean(reader.GetAttribute("Time"));
										// Uses the DateFormat just read from Global, which matches
										// how WriteDataStore wrote these attributes.
										if (iDateFormat == 0)
										{
											ping.timeQueued = new DateTime(Convert.ToInt64(reader.GetAttribute("Queue")));
											ping.timeSent = new DateTime(Convert.ToInt64(reader.GetAttribute("Send")));
											ping.timeReceived = new DateTime(Convert.ToInt64(reader.GetAttribute("Rcv")));
										}
										else
										{
											ping.timeQueued = DateTime.Parse(reader.GetAttribute("Queue"));
											ping.timeSent = DateTime.Parse(reader.GetAttribute("Send"));
											ping.timeReceived = DateTime.Parse(reader.GetAttribute("Rcv"));
										}
										ping.fBandwidth = (float)Convert.ToDouble(reader.GetAttribute("Band"));
										ping.fAverageBandwidth = (float)Convert.ToDouble(reader.GetAttribute("AveBand"));
										ping.fPacketLoss = (float)Convert.ToDouble(reader.GetAttribute("Loss"));
										ping.fAveragePing = (float)Convert.ToDouble(reader.GetAttribute("AvePing"));
										ping.fMinPing = (float)Convert.ToDouble(reader.GetAttribute("MinPing"));
										ping.fMaxPing = (float)Convert.ToDouble(reader.GetAttribute("MaxPing"));
										((HostElement)(hostArray[iHostElement])).receivedPingInfo.Add(ping);
									}
							  }
							  reader.Read();
						   }
						}
						catch (FileNotFoundException)
						{
						}
						catch (Exception ex)
						{
							// A file that can't be read to its end is not migrated, so the old
							// folders are kept.
							bMigrate = false;
							MessageBox.Show(ex.ToString(), "Exception");
						}
						reader.Close();
					}
					catch {}
				}
			}
			// After migration the data is saved into this version's folder before the old folders
			// are offered for deletion, and they are offered only once that save has worked. Only
			// the current folder survives if the user says yes.
			if (bMigrate)
			{
				// Points strAppData back at this version's folder, which is where WriteDataStore
				// saves and which the deletion below must spare.
				strAppData = Application.CommonAppDataPath;
				DialogResult result = DialogResult.No;
				if (WriteDataStore(statusBar))
					result = MessageBox.Show("Data has been copied. Would you like to remove old data for previous versions?", "Update", System.Windows.Forms.MessageBoxButtons.YesNo);
				if (result == DialogResult.Yes)
				{
					string	strPath = strAppData.Substring(0, strAppData.LastIndexOf('\\'));
					DirectoryInfo directoryParent = new DirectoryInfo(strPath);
					DirectoryInfo[] versionDirs = directoryParent.GetDirectories("*");
					foreach (DirectoryInfo versionDir in versionDirs)
					{
						if (versionDir.FullName != strAppData)
						{
							// Deletes each sibling folder recursively, with all its files.
							versionDir.Delete(true);
						}
					}
				}
			}
			try
			{
				statusBar.Panels[0].Text = "Ready";
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "Exception");
			}
		}
		/// <summary>
		/// Each pass sleeps 10 ms and promotes at most one pending ping per host under the lock.
		/// Then, for each host with a sent ping, it measures the oldest one. The three external
		/// pings run outside the lock so UI callers are not held up while pinging. Any exception is
		/// swallowed, so the loop carries on.
		/// </summary>
		private void PingThread()
		{
			while (true)
			{
				Thread.Sleep(10);
				lock(hostArray.SyncRoot)
				{
					foreach (HostElement host in hostArray)
					{
						if (host.pendingPingInfo.Count > 0)
						{
							host.sentPingInfo.Add(host.pendingPingInfo[0]);
							host.pendingPingInfo.RemoveAt(0);
						}
					}
				}
				try
				{
					foreach (HostElement host in hostArray)
					{
						if (host.sentPingInfo.Count > 0)
						{
							myPingInfo	pingSent = (myPingInfo)(host.sentPingInfo[0]);
							lock(hostArray.SyncRoot)
							{
								pingSent.timeSent = DateTime.Now;
							}
							int		iEchoReply;
							int		iLargeEchoReply;
							// A 16-byte ping whose result is dropped comes first; only the next
							// two are measured.
							Ping.PingViaEXE(host.Name, 16, MaxPing);	// Discard first one
							// Echo times are in milliseconds; a negative result is treated as no
							// reply.
							iEchoReply      = Ping.PingViaEXE(host.Name, host.iPingSize, MaxPing);
							iLargeEchoReply = Ping.PingViaEXE(host.Name, host.iPingMax,  MaxPing);

							lock(hostArray.SyncRoot)
							{
								// timeReceived is timeSent plus the echo time, so Duration yields
								// the measured echo time rather than the elapsed wall-clock time.
								// A negative echo gives an earlier time, but bTimeout then makes
								// Duration return zero.
								pingSent.timeReceived = pingSent.timeSent.Add(TimeSpan.FromMilliseconds(iEchoReply));
								if (iEchoReply < 0)
								{
									pingSent.bTimeout = true;
									// A timeout drops every ping still queued for this host.
									host.pendingPingInfo.Clear();
								}
								// When the large packet took at most 2 ms longer than the small
								// one, bandwidth comes from the large echo alone, using integer
								// division. Example: 430 ms gives 2150/430 = 5. With iPingMax 768
								// and 50 ms, it gives 1636/50 = 32. A 0 ms echo is marked 10000.
								if (iLargeEchoReply <= (iEchoReply+2))
								{
									if (iLargeEchoReply > 200)
									{
										pingSent.fBandwidth = 2150/iLargeEchoReply;
									}
									else if (iLargeEchoReply == 0)
									{
										pingSent.fBandwidth = 10000;
									}
									else
									{
										pingSent.fBandwidth = (100+(2*host.iPingMax))/iLargeEchoReply;
									}
								}
								else
								{
									// Otherwise, two estimates are averaged. Example: iPingMax
									// 768, iPingSize 16, echoes of 20 and 40 ms. fb1 = 752*2/20 =
									// 75.2, fb2 = 1636/40 = 40 by integer division, and the result
									// is 57.6.
									float	fb1 = (float)(host.iPingMax-host.iPingSize)*2/(iLargeEchoReply-iEchoReply);
									float	fb2 = (100+(2*host.iPingMax))/iLargeEchoReply;
									pingSent.fBandwidth = (fb1+fb2)/2;
								}
								// Values above 1000 or below zero become 10000. The averaging loop
								// sums only values under 1000, so these are left out.
								if (pingSent.fBandwidth > 1000)
								{
									pingSent.fBandwidth = 10000;
								}
								if (pingSent.fBandwidth < 0)
								{
									pingSent.fBandwidth = 10000;
								}

								// An echo more than 1.5 times the previous received ping's
								// duration is marked 10000 so the spike doesn't count. For
								// example, 61 ms after 40 ms is marked. A previous timeout has
								// zero duration, so any positive echo after it is marked.
								int	iLast = host.receivedPingInfo.Count - 1;
								if (iLast >= 0)
								{
									myPingInfo	pingLast = (myPingInfo)(host.receivedPingInfo[iLast]);
									if (iEchoReply > (pingLast.Duration().TotalMilliseconds * 1.5))
									{
										pingSent.fBandwidth = 10000;
									}
								}
								host.receivedPingInfo.Add(pingSent);
								// The ping leaves sentPingInfo only after it is in
								// receivedPingInfo.
								if (host.sentPingInfo.Count > 0)
								{
									host.sentPingInfo.RemoveAt(0);
								}

								// Rolling statistics walk the received pings newest first. Every
								// visited ping counts toward loss and latency, but the walk ends
								// once iAverage pings with bandwidth under 1000 are found or the
								// list runs out.
								float	fTotalBandwidth = 0;
								int		iBandwidthTotalCount = 0;
								int		iTimeouts = 0;
								float	fTotalLatency = 0;
								int		iTotalCount = 0;
								// The high start value lets the first successful ping set the
								// minimum; if none succeeds, min stays above max.
								float	fMinLatency = 1000000;
								float	fMaxLatency = 0;
								int		iCount = 0;
								// The ping just added guarantees at least one visit, so iCount is
								// never zero in the loss division.
								for (int n=(host.receivedPingInfo.Count-1); (n>=0)&&(iBandwidthTotalCount<(iAverage)); n--)
								{
									iCount++;
									myPingInfo	currentPing = (myPingInfo)(host.receivedPingInfo[n]);
									if (currentPing.fBandwidth < 1000)
									{
										fTotalBandwidth += currentPing.fBandwidth;
										iBandwidthTotalCount++;
									}
									if (currentPing.bTimeout)
									{
										iTimeouts++;
									}
									else
									{
										float	fLocalPing = (float)(currentPing.Duration().TotalMilliseconds);
										fTotalLatency += fLocalPing;
										iTotalCount++;
										if (fLocalPing > fMaxLatency)
										{
											fMaxLatency = fLocalPing;
										}
										if (fLocalPing < fMinLatency)
										{
											fMinLatency = fLocalPing;
										}
									}
								}
								if (iBandwidthTotalCount > 0)
								{
									pingSent.fAverageBandwidth = fTotalBandwidth / (iBandwidthTotalCount);
								}
								else
								{
									// -1 marks that no visited ping had a usable bandwidth.
									pingSent.fAverageBandwidth = -1;
								}
								// Loss is a fraction between 0 and 1; for example, 3 timeouts
								// among 12 visited pings give 0.25.
								pingSent.fPacketLoss = (float)iTimeouts / iCount;
								// If every visited ping timed out, iTotalCount is 0 and zero is stored,
								// as for the two extremes below.
								pingSent.fAveragePing = (iTotalCount > 0)? fTotalLatency / (iTotalCount) : 0;
								if (fMinLatency > fMaxLatency)
								{
									pingSent.fMinPing = 0;
									pingSent.fMaxPing = 0;
								}
								else
								{
									pingSent.fMinPing = fMinLatency;
									pingSent.fMaxPing = fMaxLatency;
								}

								// Set under the lock after the new ping and its statistics are
								// stored.
								host.bDirty = true;
							}
						}
					}
				}
				catch
				{
				}
			}
		}
	}	
}
