/*
 * Holds one ping's times, size, timeout flag, and the bandwidth and rolling statistics PingThread
 * stores when it is received.
 */
using System;

namespace PingGraph2
{
	/// <summary>
	/// Summary description for myPingInfo.
	/// </summary>
	public class myPingInfo
	{
		public	DateTime	timeSent = new DateTime(0);
		public	DateTime	timeReceived = new DateTime(0);
		public	DateTime	timeQueued = new DateTime(0);
		public	int			iSize = 0;
		/// <summary>
		/// Returns received minus sent only when both times are set and the ping didn't time out;
		/// otherwise zero.
		/// </summary>
		public TimeSpan Duration()
		{
			if ((timeReceived.Ticks > 0) && (timeSent.Ticks > 0) && (bTimeout == false))
			{
				return timeReceived.Subtract(timeSent);
			}
			return new TimeSpan(0);
		}
		public	bool		bTimeout = false;
		public	float		fBandwidth = 0;
		public	float		fAverageBandwidth = 0;
		public	float		fPacketLoss = 0;
		public	float		fAveragePing = 0;
		/// <summary>
		/// Another name for fAveragePing.
		/// </summary>
		public float Average
		{
			get
			{
				return fAveragePing;
			}
			set
			{
				fAveragePing = value;
			}
		}
		public	float		fMinPing = 0;
		public	float		fMaxPing = 0;

		public myPingInfo()
		{
		}
	}
}
