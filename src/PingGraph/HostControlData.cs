/*
 * Holds one host's settings together with its ping and bandwidth history, all in public fields so
 * the whole object can be serialized, including by XmlSerializer. SetValuesFromDialog copies the
 * edited settings from a HostConfigForm and leaves both history lists as they are.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PingGraph
{
    [Serializable]
    public class HostControlData
    {
        public string hostName = "HostNameHere.com";
        public string hostAlias = "HostNameHere.com";
        /// <summary>
        /// TimeSpan is kept out of the XML, and its value is carried by pingFrequencyTicks instead.
        /// </summary>
        [XmlIgnore]
        public TimeSpan pingFrequency;
        /// <summary>
        /// Exposes the interval as a tick count for serialization, and setting it rebuilds
        /// pingFrequency; for example, 20,000,000 ticks gives two seconds.
        /// </summary>
        public long pingFrequencyTicks
        {
            get { return pingFrequency.Ticks; }
            set { pingFrequency = new TimeSpan(value); }
        }
        public int largePingSize = 768;
        public int smallPingSize = 16;
        public int alarmThreshold = 250;

        public bool loggingActive = false;
        public string logFileName = "HostNameHere.txt";

        public bool useAudioAlarm = false;
        public string audioAlarmFilename = "";

        public bool useEmailAlarm = false;
        public string emailFromAddress = "";
        public string emailToAddress = "";
        public string emailServer = "";
        public bool useEmailAuthentication = false;
        public string emailUsername = "";
        public string emailPassword = "";
        public int emailErrorCount = 4;

        /// <summary>
        /// The history lists are public fields, so they are serialized along with the settings.
        /// </summary>
        public List<PingInfo> pings = new List<PingInfo>();
        public List<BandwidthGraphData> bandwidthData = new List<BandwidthGraphData>();

        public HostControlData()
        {
            // The default ping interval is two seconds.
            this.pingFrequency = new TimeSpan(0, 0, 2);
        }

        public void SetValuesFromDialog(HostConfigForm dlg)
        {
            hostName = dlg.HostName;
            hostAlias = dlg.HostAlias;
            pingFrequency = dlg.PingFrequency;
            largePingSize = dlg.LargePingSize;
            // The explicit cast narrows the dialog's threshold to an int.
            alarmThreshold = (int)dlg.AlarmThreshold;

            useAudioAlarm = dlg.UseAudioAlarm;
            audioAlarmFilename = dlg.SoundFilename;

            useEmailAlarm = dlg.UseEmailAlarm;
            emailFromAddress = dlg.EmailFromAddress;
            emailToAddress = dlg.EmailToAddress;
            emailServer = dlg.EmailServer;
            useEmailAuthentication = dlg.UseEmailAuthentication;
            emailPassword = dlg.EmailPassword;
            emailUsername = dlg.EmailUsername;
            emailErrorCount = dlg.EmailErrorCount;

            loggingActive = dlg.Log;
            logFileName = dlg.LogFilename;
        }
    }
}
