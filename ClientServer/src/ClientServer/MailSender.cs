/*
 * Sends HTML e-mail through one SMTP host over SSL, signing in with the account held in the
 * readonly fields. The three SendLetter overloads differ only in the attachment: a file read from
 * disk, none, or a stream passed in by the caller. Each overload builds the message, configures
 * the client and sends synchronously. Every exception is caught and success is reported as a bool,
 * so a bad address, a missing file or an SMTP failure all return false with no details.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.IO;

namespace ClientServer
{
    public class MailSender
    {
		/// <summary>
		/// Used both as the From address and as the SMTP user name.
		/// </summary>
		public readonly String MAIL = "mailer@mail.example";
		public readonly String PASSWORD = "<MAIL_PASSWORD>";
        public readonly String HOST = "smtp.gmail.com";

        public bool SendLetter(String to, String subject, String body, String fileName)
        {
            try
            {
                NetworkCredential myNetworkCredential = new NetworkCredential(MAIL, PASSWORD);
                // The using blocks dispose the attachment, the client and the message in that
                // order, even when sending fails.
                using (MailMessage mm = new MailMessage())
                using (SmtpClient smtp = new SmtpClient(HOST))
                using (Attachment attach = new Attachment(fileName, MediaTypeNames.Application.Octet))
                {
                    mm.From = new MailAddress(MAIL);
                    mm.To.Add(new MailAddress(to));
                    mm.Subject = subject;
                    mm.Body = body;
                    mm.IsBodyHtml = true;
                    smtp.EnableSsl = true;
                    ContentDisposition content = attach.ContentDisposition;
                    // The attachment carries the file's own creation, write and access times.
                    content.CreationDate = File.GetCreationTime(fileName);
                    content.ModificationDate = File.GetLastWriteTime(fileName);
                    content.ReadDate = File.GetLastAccessTime(fileName);
                    mm.Attachments.Add(attach);
                    // UseDefaultCredentials is set to false before Credentials is assigned,
                    // because its setter replaces the credentials and would otherwise clear them.
                    smtp.UseDefaultCredentials = false;
                    smtp.Credentials = myNetworkCredential;
                    smtp.Send(mm);
                }
            }
            catch 
            {
                return false;
            }
            return true;
        }

		public bool SendLetter(String to, String subject, String body)
		{
			try
			{
				NetworkCredential myNetworkCredential = new NetworkCredential(MAIL, PASSWORD);
				MailMessage mm = new MailMessage();
				mm.From = new MailAddress(MAIL);
				mm.To.Add(new MailAddress(to));
				mm.Subject = subject;
				mm.Body = body;
				mm.IsBodyHtml = true;
				SmtpClient smtp = new SmtpClient(HOST);
				smtp.EnableSsl = true;
				smtp.UseDefaultCredentials = false;
				smtp.Credentials = myNetworkCredential;
				smtp.Send(mm);
			}
			catch
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// fileName is only the name shown for the attachment; the content comes from fileStream.
        /// </summary>
        public bool SendLetter(String to, String subject, String body, String fileName, Stream fileStream)
        {
            try
            {
                NetworkCredential myNetworkCredential = new NetworkCredential(MAIL, PASSWORD);
                MailMessage mm = new MailMessage();
                mm.From = new MailAddress(MAIL);
                mm.To.Add(new MailAddress(to));
                mm.Subject = subject;
                mm.Body = body;
                mm.IsBodyHtml = true;
                SmtpClient smtp = new SmtpClient(HOST);
                smtp.EnableSsl = true;
                Attachment attach = new Attachment(fileStream, MediaTypeNames.Application.Octet);
                ContentDisposition content = attach.ContentDisposition;
                attach.Name = fileName;
                // A stream has no file times, so all three dates are set to the time of sending.
                content.CreationDate = DateTime.Now;
                content.ModificationDate = DateTime.Now;
                content.ReadDate = DateTime.Now;
                mm.Attachments.Add(attach);
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = myNetworkCredential;
                smtp.Send(mm);
            }
            catch 
            {
                return false;
            }
            return true;
        }
    }
}
