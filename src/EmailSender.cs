/*
 * Checks address syntax and sends mail over SMTP. Each Send builds a new client and message from
 * the static settings read at call time and attaches files by path. It disposes both after the
 * caller's completion handler has run.
 */
using System;
using System.Net;
using System.Net.Mail;

/// <summary>
/// Sends e-mails through the SMTP server of emailSettings.
/// </summary>
public static class EmailSender
{
    public class EmailSettings
    {
        public string SMTPClient;
        public int SMTPPort;
        public string UserName;
        public string UserPass;
    }

    public static EmailSettings emailSettings = new EmailSettings();

    public static bool IsValidEmail(string email)
    {
        try
        {
            return new MailAddress(email).Address == email;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    /// <summary>
    /// Sends asynchronously; callback runs when the send completes.
    /// </summary>
    public static void Send(string to, string subject, string body, string[] attachments, SendCompletedEventHandler callback)
    {
        SmtpClient client = new SmtpClient(emailSettings.SMTPClient, emailSettings.SMTPPort);
        client.Credentials = new NetworkCredential(emailSettings.UserName, emailSettings.UserPass);

        MailMessage message = new MailMessage(emailSettings.UserName, to, subject, body);
        if (attachments != null)
        {
            foreach (string attachment in attachments)
            {
                message.Attachments.Add(new Attachment(attachment));
            }
        }

        client.SendCompleted += callback;
        // This handler is added after callback, so it runs second and the message is still usable
        // inside the callback.
        client.SendCompleted += (sender, e) => { message.Dispose(); client.Dispose(); };
        client.SendAsync(message, null);
    }
}
