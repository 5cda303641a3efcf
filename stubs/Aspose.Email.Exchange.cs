// Stand-in for the Exchange Web Services client of Aspose.Email (a paid library; no Exchange
// server can be had here), with only the members the wizard calls. The mailbox is the local
// folder that the address names: a mailbox folder is a folder, a message an .eml file in it.
using System;
using System.IO;

namespace Aspose.Email.Clients.Exchange
{
    public class ExchangeMailboxInfo
    {
        public string RootUri { get; internal set; }
    }

    public class ExchangeFolderInfo
    {
        public string Uri { get; internal set; }
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public interface IEWSClient
    {
        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName);
        string AppendMessage(string parentFolderUri, MailMessage message);
        ExchangeMailboxInfo GetMailboxInfo();
    }

    public static class EWSClient
    {
        /// <summary>Connects to the mailbox at mailboxUri; fails when that folder does not exist.</summary>
        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password)
        {
            if (!Directory.Exists(mailboxUri))
                throw new IOException("Unable to connect to the Exchange mailbox " + mailboxUri);
            return new FolderMailboxClient(mailboxUri);
        }

        private class FolderMailboxClient : IEWSClient
        {
            private readonly string root;

            public FolderMailboxClient(string root)
            {
                this.root = root;
            }

            public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName)
            {
                ExchangeFolderInfo folder = new ExchangeFolderInfo();
                folder.Uri = Directory.CreateDirectory(Path.Combine(parentFolderUri, folderName)).FullName;
                return folder;
            }

            public string AppendMessage(string parentFolderUri, MailMessage message)
            {
                string uri = Path.Combine(parentFolderUri, Guid.NewGuid().ToString("N") + ".eml");
                message.Save(uri);
                return uri;
            }

            public ExchangeMailboxInfo GetMailboxInfo()
            {
                ExchangeMailboxInfo info = new ExchangeMailboxInfo();
                info.RootUri = root;
                return info;
            }
        }
    }
}
