/*
 * Paints stacked ping and bandwidth charts into a panel, one horizontal strip per checked list
 * item, with each item's Tag cast to the host whose samples are plotted. Draw is the entry point:
 * it syncs each host's graphed flag with its checkbox, sets the shared string formats, then makes
 * two passes over the checked hosts. The first pass lays out each strip through GetRectForGraph
 * and paints background, name, scale labels, warning line and the time axis from DrawTimeline,
 * which steps backward through BackUp boundaries. The second pass draws the sample lines over all
 * of that, and must compute the same scale as the first for lines and labels to match.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PingGraph2
{
	public class Graph
	{	
		public Graph()
		{
		}
		// figures out the proper "nice" small time for an actual time that's kind of unwieldy
		static DateTime BackUp(DateTime testTime)
		{
			// The result is always strictly earlier than testTime: a time already on a boundary
			// gives a cycle of zero, which becomes a full period, so repeated calls keep stepping
			// back. Ticks count from the DateTime epoch and each period divides a day, so the
			// modulo lands on clock boundaries. With a window of ten minutes or less, 14:37:20
			// gives a 20-second cycle and 14:37:00, and 14:37:00 then gives 14:36:00.
			if (DataStore.timeWindow.TotalMinutes <= 10)
			{
				long cycle = testTime.Ticks % TimeSpan.TicksPerMinute;
				if (cycle == 0) cycle = TimeSpan.TicksPerMinute;
				return new DateTime(testTime.Ticks - cycle);
			}
			else if (DataStore.timeWindow.TotalHours <= 1)
			{
				// Ten-minute marks, so 14:37:20 backs up to 14:30:00.
				long cycle = testTime.Ticks % (10L * TimeSpan.TicksPerMinute);
				if (cycle == 0) cycle = 10L * TimeSpan.TicksPerMinute;
				return new DateTime(testTime.Ticks - cycle);
			}
			else if (DataStore.timeWindow.TotalDays <= 1)
			{
				// Three-hour marks counted from midnight (00:00, 03:00, ...), since three hours
				// divide a day evenly.
				long cycle = testTime.Ticks % (3L * TimeSpan.TicksPerHour);
				if (cycle == 0) cycle = 3L * TimeSpan.TicksPerHour;
				return new DateTime(testTime.Ticks - cycle);
			}
			else if (DataStore.timeWindow.TotalDays <= 7)
			{
				long cycle = testTime.Ticks % (TimeSpan.TicksPerDay);
				if (cycle == 0) cycle = TimeSpan.TicksPerDay;
				return new DateTime(testTime.Ticks - cycle);
			}
			else if (DataStore.timeWindow.TotalDays <= 31)
			{
				long cycle = testTime.Ticks % (TimeSpan.TicksPerDay);
				if (cycle == 0) cycle += TimeSpan.TicksPerDay;
				// Back to midnight first, then back by that midnight's weekday to reach Sunday
				// 00:00, as DayOfWeek counts Sunday as zero. Wednesday 10:00 goes to Wednesday
				// 00:00 and three days more; Sunday 00:00 goes to Saturday 00:00 and six days
				// more, a full week back.
				cycle += (int)(testTime.Subtract(new TimeSpan(cycle))).DayOfWeek * TimeSpan.TicksPerDay;
				return new DateTime(testTime.Ticks - cycle);
			}
			else
			{
				long cycle = testTime.Ticks % TimeSpan.TicksPerDay;
				if (cycle == 0) cycle = TimeSpan.TicksPerDay;
				// Over 31 days the mark is the first of the month: day 15 at 10:00 goes to day 15
				// at midnight, then 14 days back to day 1. Day 1 at midnight first drops to the
				// last day of the previous month, then back to that month's day 1.
				cycle += (testTime.Subtract(new TimeSpan(cycle)).Day - 1) * TimeSpan.TicksPerDay;
				return new DateTime(testTime.Ticks - cycle);
			}
		}
		/// <summary>
		/// Draws the side borders of one strip plus a vertical mark and label at each BackUp
		/// boundary inside the time window, newest at the right edge. It relies on Draw having set
		/// formatCenter's alignment first.
		/// </summary>
		static void DrawTimeline(Rectangle rectBounds, PaintEventArgs e)
		{
			// draw the frame of the graph (left and right lines only (for now))
			e.Graphics.DrawLine(Pens.Black, rectBounds.Left, rectBounds.Top, rectBounds.Left, rectBounds.Bottom);
			e.Graphics.DrawLine(Pens.Black, rectBounds.Right, rectBounds.Top, rectBounds.Right, rectBounds.Bottom);
			
			// draw the time markers at the bottom
			
			
			// have to work backwards from now
			TimeSpan traverse = new TimeSpan(0);
			// The right edge stands for now minus the configured delay, the same reference the
			// sample plot uses, so marks line up with the data.
			DateTime now = DateTime.Now.Subtract(DataStore.timeDelay);
			
			// Walks backwards one tidy interval per pass until it goes past the window. Each
			// pass starts from the same now, so each BackUp call is strictly earlier, and the
			// loop ends.
			while (traverse.TotalHours <= DataStore.timeWindow.TotalHours)
			{
				DateTime backOne = now.Subtract(traverse);
				
				// find a "nice" small time to go back to
				backOne = BackUp(backOne);
				
				// see how far back it is from NOW
				traverse = now.Subtract(backOne);
				
				if (traverse.TotalHours <= DataStore.timeWindow.TotalHours)
				{
					// Age scales linearly into the width: with a one-hour window, a mark 15
					// minutes old sits a quarter of the width left of the right edge.
					int iT = rectBounds.Right - (int)(rectBounds.Width * traverse.TotalHours / DataStore.timeWindow.TotalHours);
					e.Graphics.DrawLine(Pens.Black, iT, rectBounds.Top, iT, rectBounds.Bottom);
					// The label box is 100 pixels wide, centred on the mark, just below the strip
					// in the space GetRectForGraph leaves there.
					Rectangle rectText = new Rectangle(iT - 50, rectBounds.Bottom, 100, font.Height);
					// Windows of a day or less show clock times; longer ones show dates.
					if (DataStore.timeWindow.TotalDays <= 1)
					{
						e.Graphics.DrawString(backOne.ToShortTimeString(), font, Brushes.Black, rectText, formatCenter);
					}
					else
					{
						e.Graphics.DrawString(backOne.ToShortDateString(), font, Brushes.Black, rectText, formatCenter);
					}
				}
			}
		}
		// these are the things (from Microsoft's place) that I'm monitoring and generally 
		// applying scale to.  Weird.
		// Pixel	MilliSec	Bits		kBytes		kBits
		// 1		5			32			4			4
		// 2		10			64			8			8
		// 4		20			128			16			16
		// 10		50
		// 20		100			640			80			80
		// 40		200			1280		160			160
		// 100		500			3200		400			400
		// 200		1000		6400		800			800
		// 400		2000		12800		1600		1600
		// 1000		5000
		// 2000		10000		64000		8000		8000
		// 4000		20000		128000		16000		16000
		// 10000	50000		320000		40000		40000
		//																 
		static int[,] iMapping = {	
									{5, 1},  
									{10, 2}, 
									{20, 4},  
									{50, 10}, 
									{100, 20},  
									{200, 40},  
									{500, 100}, 
									{1000, 200},	
									{2000, 400},	
									{5000, 1000},	
									{10000, 2000},	
									{20000, 4000},	
									{50000, 10000}
								};

		/// <summary>
		/// Shared by every strip and by DrawTimeline; GetRectForGraph sizes its margins from this
		/// font's height.
		/// </summary>
		static Font font = new Font("Arial", 8);
		/// <summary>
		/// The alignment of these static formats is set on every Draw call, not here.
		/// </summary>
		static StringFormat formatCenter = new StringFormat();
		static StringFormat formatRight = new StringFormat();
			
		/// <summary>
		/// Returns strip i of a panel split into equal strips of fChartHeight, inset by half a font
		/// height at the top, two font heights at the bottom for time labels, 75 pixels at the left
		/// for scale labels and half a font height at the right. Width and height are one pixel
		/// short so the right and bottom borders stay inside the panel. A short strip can end up
		/// with zero or negative height, which Draw skips.
		/// </summary>
		static Rectangle GetRectForGraph(Panel panel, float fChartHeight, int i)
		{
			Rectangle rectUs;
			Rectangle rectBounds = panel.ClientRectangle;
			rectUs = new Rectangle(rectBounds.Left, (int)(fChartHeight * i), panel.ClientRectangle.Width - 1, (int)fChartHeight - 1);
			rectUs.Y += font.Height / 2;
			rectUs.Height -= 2 * font.Height;
			rectUs.X += 75;
			rectUs.Width -= 75 + font.Height / 2;
			
			return rectUs;
		}
		
		public static void Draw(Panel panel, ListView list, PaintEventArgs e)
		{
			
			// Past this check count is at least one, so the strip-height division below can't
			// divide by zero.
			int count = list.CheckedItems.Count;
			if (count < 1)
				return;
			
			if (DataStore.timeWindow.TotalHours == 0)
				return;
			
			// Every item's Tag is cast, checked or not, so each host's bGraphed follows its
			// checkbox.
			foreach (ListViewItem item in list.Items)
			{
				HostElement host;
				host = (HostElement)item.Tag;
				host.bGraphed = item.Checked;
			}

			formatCenter.Alignment = StringAlignment.Center;
			formatCenter.LineAlignment = StringAlignment.Center;
			
			formatRight.Alignment = StringAlignment.Far;
			

			
			
			float fChartHeight = (float)panel.ClientRectangle.Height / count;

			// These are made after the early returns above and disposed at the end of the paint.
			SolidBrush pingBrush = new SolidBrush(DataStore.colorPing);
			SolidBrush bandwidthBrush = new SolidBrush(DataStore.colorBandwidth);
			Pen pingPen = new Pen(DataStore.colorPing);
			Pen bandwidthPen = new Pen(DataStore.colorBandwidth);

			// The name font grows with the strip, a tenth of its height but never under 8 points.
			Font fontSmall = new Font("Arial", Math.Max(fChartHeight * 0.1f, 8));
			
			// get the background started
			
			for (int i = 0; i < count; i++)
			{
				Rectangle rectUs = GetRectForGraph(panel, fChartHeight, i);
				
				HostElement host = (HostElement)list.CheckedItems[i].Tag;
				int pingCount = host.receivedPingInfo.Count;
				if (pingCount < 1) 
					continue;
				
				if (rectUs.Height <= 0)
					continue;
				
				
				e.Graphics.FillRectangle(Brushes.LightGray, rectUs);

				if (host.Alias.Length > 0)
				{
					// A black copy one pixel down-right, then white on top, gives the name a drop
					// shadow.
					rectUs.Offset(1, 1);
					e.Graphics.DrawString(host.Alias, fontSmall, Brushes.Black, rectUs, formatCenter);
					rectUs.Offset(-1, -1);
					e.Graphics.DrawString(host.Alias, fontSmall, Brushes.White, rectUs, formatCenter);
				}
				else
				{
					rectUs.Offset(1, 1);
					e.Graphics.DrawString(host.Name, fontSmall, Brushes.Black, rectUs, formatCenter);
					rectUs.Offset(-1, -1);
					e.Graphics.DrawString(host.Name, fontSmall, Brushes.White, rectUs, formatCenter);
				}

				// A line needs two samples; with one, only the name and a waiting note are shown.
				if (pingCount < 2)
				{
					e.Graphics.DrawString("Gathering Data...", font, Brushes.Black, rectUs, formatCenter);
					continue;
				}
				
				// max	==== 100% of the bottom
				TimeSpan pingMax = new TimeSpan(DataStore.VRange * TimeSpan.TicksPerMillisecond);
				// Dynamic range takes the host's own maximum; otherwise the fixed VRange, in
				// milliseconds.
				if (DataStore.VRangeDynamic)
					pingMax = host.GetPingMax();
					
				float bandwidthMax = DataStore.VBRange;
				if (DataStore.VBRangeDynamic)
					bandwidthMax = host.GetBandwidthMax();
				
				int pingMaxMs = (int)pingMax.TotalMilliseconds;
				// Clamped to one because both maxima are divisors in the pixel math below.
				if (pingMaxMs <= 0) pingMaxMs = 1;

				int bandwidthMaxKB = (int)bandwidthMax;
				if (bandwidthMaxKB <= 0) bandwidthMaxKB = 1;
				
				int iPingPixelsPerUnit = 0;
				int iBandwidthPixelsPerUnit = 0;
			
				try
				{
					// iMapping rows pair an upper value with a grid step, and the first row whose
					// value exceeds the maximum is chosen; in dynamic mode the maximum is raised
					// to that value. A 137 ms maximum picks {200, 40}, so the scale tops at 200
					// with lines at 0, 40, ..., 200. A maximum of 50000 or more matches no row and
					// leaves the step at zero.
					for (int j = 0; j < iMapping.GetLength(0); j++)
					{
						if (pingMaxMs < iMapping[j, 0])
						{
							if (DataStore.VRangeDynamic)
								pingMaxMs = iMapping[j, 0];
							iPingPixelsPerUnit = iMapping[j, 1];
							break;
						}
					}

					for (int j = 0; j < iMapping.GetLength(0); j++)
					{
						if (bandwidthMaxKB < iMapping[j, 0])
						{
							if (DataStore.VBRangeDynamic)
								bandwidthMaxKB = iMapping[j, 0];
							iBandwidthPixelsPerUnit = iMapping[j, 1];
							break;
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString(), "Exception");
				}

				// With no row matched, the step becomes the whole range, so only the zero and top
				// lines appear and the loops below can't stall on a zero step.
				if (iPingPixelsPerUnit <= 0) iPingPixelsPerUnit = pingMaxMs;
				if (iBandwidthPixelsPerUnit <= 0) iBandwidthPixelsPerUnit = bandwidthMaxKB;

				try
				{
					for (int s = 0; s <= pingMaxMs; s += iPingPixelsPerUnit)
					{
						// Integer pixels from the top: a 300-pixel strip with a 200 ms top puts s
						// = 40 at 300 - 60 = 240.
						int lineHeight = rectUs.Height - (rectUs.Height * s / pingMaxMs);
						if (lineHeight <= rectUs.Height && lineHeight >= 0)
						{
							e.Graphics.DrawLine(Pens.Black, rectUs.Left-5, rectUs.Top + lineHeight, rectUs.Right, rectUs.Top + lineHeight);
							
							// Short strips label only the bottom and top lines so the text doesn't
							// overlap.
							if (rectUs.Height > 4 * font.Height || s == 0 || s == pingMaxMs)
								e.Graphics.DrawString(s.ToString(), font, pingBrush, 
									               rectUs.Left - 4, rectUs.Top + lineHeight - font.Height / 2, formatRight);
						}
					}
					
					// Bandwidth gets labels only, on the ping grid lines' strip height, placed
					// halfway into the left margin so they sit left of the ping labels.
					for (int s = 0; s <= bandwidthMaxKB; s += iBandwidthPixelsPerUnit)
					{
						int lineHeight = rectUs.Height - (rectUs.Height * s / bandwidthMaxKB);
						if (lineHeight <= rectUs.Height && lineHeight >= 0)
						{
							if (rectUs.Height > 4 * font.Height || s == 0 || s == bandwidthMaxKB)
								e.Graphics.DrawString(s.ToString(), font, bandwidthBrush, 
									               (rectUs.Left - 4) / 2, rectUs.Top + lineHeight - font.Height / 2, formatRight);
						}
					}

					
					// The warning threshold sits on the ping scale; one above the top gives a
					// negative offset and is not drawn.
					int lineWarning = rectUs.Height - rectUs.Height * host.iWarningThreshold / pingMaxMs;
					if (lineWarning <= rectUs.Height && lineWarning >= 0)
					{
						e.Graphics.DrawLine(Pens.Red, rectUs.Left, rectUs.Top + lineWarning, rectUs.Right, rectUs.Top + lineWarning);
						e.Graphics.DrawString("Warning", font, Brushes.Red, rectUs.Left, rectUs.Top + lineWarning - font.Height / 2, formatRight);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString(), "Exception");
				}
				
				DrawTimeline(rectUs, e);
			}

			// Sample lines are plotted only after every strip's background, grid and labels, so no
			// later fill covers them. This pass repeats the first pass's scale steps without the
			// grid step; a change to one must be matched in the other.
			for (int i = 0; i < count; i++)
			{
				Rectangle rectUs = GetRectForGraph(panel, fChartHeight, i);
				HostElement host = (HostElement)list.CheckedItems[i].Tag;
				int pingCount = host.receivedPingInfo.Count;
				if (pingCount < 1) 
					continue;
				
				if (rectUs.Height <= 0)
					continue;
				
				// max	==== 100% of the bottom
				TimeSpan pingMax = new TimeSpan(DataStore.VRange * TimeSpan.TicksPerMillisecond);
				if (DataStore.VRangeDynamic)
					pingMax = host.GetPingMax();
					
				float bandwidthMax = DataStore.VBRange;
				if (DataStore.VBRangeDynamic)
					bandwidthMax = host.GetBandwidthMax();
				
				int pingMaxMs = (int)pingMax.TotalMilliseconds;
				if (pingMaxMs <= 0) pingMaxMs = 1;

				int bandwidthMaxKB = (int)bandwidthMax;
				if (bandwidthMaxKB <= 0) bandwidthMaxKB = 1;
				
				// for a 600 pixel high graph:
				//   if max is 500, we'd multiply 600 * X / 500 (1.2X?)
				// so that anything with a value of 500 is 1.2X pixels off the bottom
				// and Y = bottom line - 1.2X
				try
				{
					for (int j = 0; j < iMapping.GetLength(0); j++)
					{
						if (pingMaxMs < iMapping[j, 0])
						{
							if (DataStore.VRangeDynamic)
								pingMaxMs = iMapping[j, 0];
							break;
						}
					}

					for (int j = 0; j < iMapping.GetLength(0); j++)
					{
						if (bandwidthMaxKB < iMapping[j, 0])
						{
							if (DataStore.VBRangeDynamic)
								bandwidthMaxKB = iMapping[j, 0];
							break;
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString(), "Exception");
				}
				// A point at (0,0) means no previous point: its X is left of the strip and its Y
				// is zero, so the checks below draw no segment from it.
				Point ptOld = new Point(0,0);
				Point ptOldB = new Point(0,0);
				// Starting from the first sample makes the first gap test compare that sample with
				// itself.
				myPingInfo pingInfoOld = (myPingInfo)host.receivedPingInfo[0];
				
				try
				{
					foreach (myPingInfo pingInfo in host.receivedPingInfo)
					{
					
						// Samples above the top give a negative offset and land above the strip;
						// the Y checks below skip segments touching them.
						int lineHeight = rectUs.Height - (int)(rectUs.Height * pingInfo.Duration().TotalMilliseconds / pingMaxMs);
						int bandwidthLineHeight = rectUs.Height - (int)(rectUs.Height * pingInfo.fAverageBandwidth / bandwidthMaxKB);
						
						TimeSpan timeSince = DateTime.Now.Subtract(pingInfo.timeSent).Subtract(DataStore.timeDelay);
					
						// Age maps to x as the time marks do: age zero at the right edge, age
						// equal to the window at the left.
						int iRightAlign = 0;
						// find out where the right edge of the graph currently is
						iRightAlign = (int)(rectUs.Width * ((DataStore.timeWindow.TotalHours - timeSince.TotalHours) / DataStore.timeWindow.TotalHours));
					
					
						Point ptNew = new Point(rectUs.Left + iRightAlign, rectUs.Top + lineHeight);
						Point ptNewB = new Point(rectUs.Left + iRightAlign, rectUs.Top + bandwidthLineHeight);
	
						// A gap of over 50 sampling periods breaks both lines; with a one-second
						// frequency, a 51-second silence starts a new line.
						if (pingInfo.timeSent.Ticks - pingInfoOld.timeSent.Ticks > host.frequency.Ticks * 50)
						{
							ptOld.Y = 0;
							ptOld.X = 0;
							ptOldB.Y = 0;
							ptOldB.X = 0;
						}
					
						// Negative bandwidth is treated as no reading, so the bandwidth line
						// breaks there, on both sides, while the ping line continues.
						if (pingInfo.fAverageBandwidth < 0)
						{
							ptOldB.Y = 0;
							ptOldB.X = 0;
							ptNewB.Y = 0;
							ptNewB.X = 0;
						}
					
					
						// if x > left
						if (ptNew.X > rectUs.Left)
						{
							// if x < right
							if (ptOld.X >= rectUs.Left && ptOld.X <= rectUs.Right && ptNew.X <= rectUs.Right)
							{
								// A timeout is a red full-height line at its time, and resetting
								// the current points makes both lines restart after it.
								if (pingInfo.bTimeout)
								{
								
									e.Graphics.DrawLine(Pens.Red, ptNew.X, rectUs.Top, ptNew.X, rectUs.Bottom);
									ptNew.Y = 0;
									ptNew.X = 0;
									ptNewB.Y = 0;
									ptNewB.X = 0;
								}
								else
								{
									if (ptOld.Y != 0 && ptNew.Y > rectUs.Top && ptOld.Y > rectUs.Top)
										e.Graphics.DrawLine(pingPen, ptOld, ptNew);
									if (ptOldB.Y != 0 && ptNewB.Y > rectUs.Top && ptOldB.Y > rectUs.Top)
										e.Graphics.DrawLine(bandwidthPen, ptOldB, ptNewB);
								}
							}

							// Only samples past the left edge become the previous point, so older
							// ones are skipped and the line begins at the first visible sample,
							// whose own segment is not drawn.
							ptOld = ptNew;
							ptOldB = ptNewB;
							pingInfoOld = pingInfo;
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString(), "Exception");
				}
			}
			// Disposed after both passes; the early returns above leave before these are created.
			pingBrush.Dispose();
			bandwidthBrush.Dispose();
			pingPen.Dispose();
			bandwidthPen.Dispose();
			fontSmall.Dispose();
		}
	}
}
