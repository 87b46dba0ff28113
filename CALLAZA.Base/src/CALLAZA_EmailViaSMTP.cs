/*
 * Sends one e-mail over SMTP from the settings held in the properties, which the caller fills
 * before calling CALLAZA_m_SendEmail. That method builds the message, adds an optional attachment,
 * sets SSL and credentials on the client, and sends. It reports failure through an error text
 * rather than an exception.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace CALLAZA.Base
{
    /// <summary>
    /// One e-mail sent through an SMTP server.
    /// </summary>
    public class CALLAZA_EmailViaSMTP
    {
        public string CALLAZA_p_From { get; set; } = "";
        public string CALLAZA_p_To { get; set; } = "";
        public string CALLAZA_p_Subject { get; set; } = "";
        public string CALLAZA_p_Body { get; set; } = "";
        public string CALLAZA_p_AttachmentFile { get; set; } = "";
        public string CALLAZA_p_Host { get; set; } = "";
        public int CALLAZA_p_Port { get; set; } = 25;
        public bool CALLAZA_p_EnableSsl { get; set; }
        public bool CALLAZA_p_UseDefaultCredentials { get; set; }
        public string CALLAZA_p_User { get; set; } = "";
        public string CALLAZA_p_Password { get; set; } = "";
        public string CALLAZA_p_Domain { get; set; } = "";

        /// <summary>
        /// Sends the e-mail; the error text is empty when it was sent.
        /// </summary>
        public bool CALLAZA_m_SendEmail(out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";
            try
            {
                // Both the message and the client are disposed when the block ends, which also
                // releases the attachment file.
                using (MailMessage callaza_l_clsMessage = new MailMessage(CALLAZA_p_From, CALLAZA_p_To, CALLAZA_p_Subject, CALLAZA_p_Body))
                using (SmtpClient callaza_l_clsClient = new SmtpClient(CALLAZA_p_Host, CALLAZA_p_Port))
                {
                    if (!string.IsNullOrEmpty(CALLAZA_p_AttachmentFile))
                    {
                        callaza_l_clsMessage.Attachments.Add(new Attachment(CALLAZA_p_AttachmentFile));
                    }
                    callaza_l_clsClient.EnableSsl = CALLAZA_p_EnableSsl;
                    callaza_l_clsClient.UseDefaultCredentials = CALLAZA_p_UseDefaultCredentials;
                    // User, Password and Domain are used only when default credentials are off;
                    // otherwise they are ignored.
                    if (!CALLAZA_p_UseDefaultCredentials)
                    {
                        callaza_l_clsClient.Credentials = new NetworkCredential(CALLAZA_p_User, CALLAZA_p_Password, CALLAZA_p_Domain);
                    }
                    callaza_l_clsClient.Send(callaza_l_clsMessage);
                }
            }
            catch (Exception callaza_l_e)
            {
                // Any failure lands here, whether in building the message, reading the attachment,
                // connecting or sending, and the exception's message becomes the error text.
                callaza_a_sErrMsg = callaza_l_e.Message;
            }
            // The result comes from the error text, so true means no exception was caught.
            return callaza_a_sErrMsg == "";
        }
    }
}
