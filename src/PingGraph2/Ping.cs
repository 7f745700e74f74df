/*
 * Measures one round-trip time by running the system PING.EXE once and scanning its text output.
 * PingViaEXE returns the time in milliseconds, or 1 for a reply shown as below a bound. It returns
 * -1 for a rejected host name, an unknown host, full loss, an unreachable destination, or output
 * it cannot recognise. The call blocks until the process exits.
 */
using System;

namespace PingGraph2
{

	public class Ping
	{
		public Ping()
		{
		}

		/// <summary>
		/// iSize is passed as the -l payload and iMaxTime as the -w reply timeout. The host name
		/// check admits only letters, digits, _ . : % and -, never as the first character, so the
		/// name cannot be read as a further PING option.
		/// </summary>
		public static int PingViaEXE( string HostName, int iSize, int iMaxTime )
		{
			// uses PING.EXE, which uses ICMP

			if( HostName == null || !System.Text.RegularExpressions.Regex.IsMatch( HostName, "^[A-Za-z0-9_.:%][A-Za-z0-9_.:%-]*$" ) )
				return -1;

			using( System.Diagnostics.Process p = new System.Diagnostics.Process() )
			{
				p.StartInfo.FileName = "PING.EXE";
				// Example: host "host1", iSize 32 and iMaxTime 1000 give "-w 1000 -n 1 -l 32
				// host1", a single echo request.
				p.StartInfo.Arguments = "-w " + iMaxTime.ToString() + " -n 1 -l " + iSize.ToString() + " " + HostName;
				p.StartInfo.UseShellExecute = false;
				p.StartInfo.RedirectStandardOutput = true;
				p.StartInfo.CreateNoWindow = true;

				p.Start();
				// Output is read only after the process has exited, one line at a time until Peek
				// reports nothing left.
				p.WaitForExit();

				String sRedirect;
				while( p.StandardOutput.Peek() >= 0 )
				{
					sRedirect = p.StandardOutput.ReadLine();
					sRedirect = sRedirect.Trim();

					// ignore all lines except the result line (starts with "Reply from" or "Request" or "Unknown host")
					//   but don't fail if you can't find the result line

					System.Text.RegularExpressions.Regex rxUnknown = new System.Text.RegularExpressions.Regex(
						"^Unknown", System.Text.RegularExpressions.RegexOptions.IgnoreCase );
					// The checks run in order on each line, and the first one that decides a
					// result ends the call.
					if( rxUnknown.IsMatch( sRedirect ) )
						return -1;

					System.Text.RegularExpressions.Regex rxPercent = new System.Text.RegularExpressions.Regex(
						"100%", System.Text.RegularExpressions.RegexOptions.IgnoreCase );
					// A line containing 100% means no reply came back.
					if( rxPercent.IsMatch( sRedirect ) )
						return -1;

					System.Text.RegularExpressions.Regex rxResultLine = new System.Text.RegularExpressions.Regex(
						"=" + iSize.ToString(), System.Text.RegularExpressions.RegexOptions.IgnoreCase );
					// With iSize 32 this matches any line containing =32, such as a reply's byte
					// count. Lines without it are skipped.
					if( rxResultLine.IsMatch( sRedirect ) )
					{
						//	check for the destination announcing that they cannot retrieve the ping		
						System.Text.RegularExpressions.Regex rxSourceHasNoRoute = new System.Text.RegularExpressions.Regex(
							"Destination host unreachable", System.Text.RegularExpressions.RegexOptions.IgnoreCase );
						if( rxSourceHasNoRoute.IsMatch( sRedirect ) )
							return -1;

						//	check for < x ms
						System.Text.RegularExpressions.Regex rxIsLessThan = new System.Text.RegularExpressions.Regex(
							"<[ ]*(?<millisec>[0-9]+)[ ]*ms", System.Text.RegularExpressions.RegexOptions.IgnoreCase );
						// A time reported with < counts as 1 ms, not as the bound it shows.
						if( rxIsLessThan.IsMatch( sRedirect ) )
							return 1;

                        //  check for = x ms
                        System.Text.RegularExpressions.Regex rxIsEqualTo = new System.Text.RegularExpressions.Regex(
                            "=[ ]*(?<millisec>[0-9]+)[ ]*ms", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        // Otherwise the digits captured in the =N ms group are the time, so
                        // time=23ms yields 23.
                        if (rxIsEqualTo.IsMatch(sRedirect))
                            return System.Convert.ToInt16(rxIsEqualTo.Match(sRedirect).Result("${millisec}"));

						return -1;
					}
				}
				// Reached when no line matched any of the rules.
				return -1;
			}
		}
	}
}
