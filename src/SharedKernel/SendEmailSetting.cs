using System.Net.Mail;

namespace SharedKernel.Global.SendEmailSetting
{
    public class SendMailData
    {
        public bool IsSendMail { get; set; }
        public bool IsGeneralPassword { get; set; }

        public static SendMailData CreateFactory(bool isSendMail, bool isGeneralPassword) =>
            new SendMailData { IsSendMail = isSendMail, IsGeneralPassword = isGeneralPassword };
    }

    /// <summary>
    /// The "SendEmailSetting" settings. With PickupDirectory set, each mail is written there as an
    /// .eml file instead of being sent to Host.
    /// </summary>
    public class EmailSetting
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string From { get; set; }
        public string PickupDirectory { get; set; }

        public void Send(string to, string subject, string body)
        {
            using var client = new SmtpClient(Host, Port);
            if (!string.IsNullOrEmpty(PickupDirectory))
            {
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = Directory.CreateDirectory(PickupDirectory).FullName;
            }
            client.Send(From, to, subject, body);
        }
    }
}
