using System;
using System.Threading.Tasks;
using MailKit.Net.Smtp;
 using MimeKit;
 using MimeKit.Text;

namespace rCloud.Services
{
    /// <summary>
    /// Uses one fixed SMTP host; every send opens a new connection, logs in, sends and disposes the
    /// client.
    /// </summary>
    public static class Office365EmailService
    {
        const string smtpHost = "smtp.office365.com";

        /// <summary>
        /// Send an email to a single recipient.
        /// </summary>
        /// <param name="content">the message</param>
        /// <param name="subject">the subject line</param>
        /// <param name="fromAddress">the address from, is limited based on the settings configured on the account provider.</param>
        /// <param name="fromDisplayName">Friendly display name to show for the from address.</param>
        /// <param name="fromPassword">the password for the account to from email account</param>
        /// <param name="toAddress">the mailbox address of the recipient</param>
        /// <param name="toAddressName">Friendly or Display Name</param>
        public static async Task SendEmailAsync(string content, string subject, string fromAddress,
            string fromDisplayName, string fromPassword, string toAddress, string toAddressName)
        {
            
            MailboxAddress from = new MailboxAddress(fromDisplayName, fromAddress);
            MailboxAddress to = new MailboxAddress(toAddressName, toAddress);

            var message = new MimeKit.MimeMessage();
            message.From.Add(from);
            message.To.Add(to);
            message.Subject = subject;

            // now we set the body
            TextPart textBody = new TextPart(TextFormat.Text)
            {
                Text = content
            };

            message.Body = textBody;

            // Every failure, including connect, login and send, is passed on to the caller, so
            // callers can tell whether the mail was sent.
            try
            {
                using (var mailClient = new SmtpClient())
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    // Port 587 with the boolean overload, which MailKit has marked obsolete; with
                    // false no SSL is set up at connect time.
                    await mailClient.ConnectAsync(smtpHost, 587, false);
#pragma warning restore CS0618 // Type or member is obsolete
                    // The sender address is used as the login name, so the account must be allowed
                    // to send as that address.
                    await mailClient.AuthenticateAsync(fromAddress, fromPassword);
                    await mailClient.SendAsync(message);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    } // class Office365EmailService
} // namespace rCloud.Services
