/*
 * Sends a message body as an email using the host, sender, recipient and subject held in
 * DataStore. Nothing is sent when the host string is empty, and any send failure is shown in a
 * message box rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.Net.Mail;

namespace PingGraph2
{
	/// <summary>
	/// Summary description for Emailer.
	/// </summary>
	public class Emailer
	{
		public Emailer()
		{
		}

		public static void Send( string strBody )
		{
			if( DataStore.strServer != "" )
			{
				try
				{
					using( SmtpClient smtp = new SmtpClient( DataStore.strServer ) )
					{
						smtp.Send(DataStore.strFrom, DataStore.strTo, DataStore.strSubject, strBody);
					}
				}
				catch
				{
					string strError = "Please check your email notification settings for a valid SMTP host, a valid To: and a valid From: address. Addresses must contain a domain name. The connection to your SMTP server could also be down.";

					MessageBox.Show(strError, "Email Exception");
				}
			}
		}
	}
}
