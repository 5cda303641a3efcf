// Stand-in for the PST part of Aspose.Email (a paid library that cannot be had here), with only
// the members the wizard calls. No served package writes Outlook's PST format, so the store is a
// zip file at the given path: a folder is a zip folder, a message an .eml entry, and the display
// name an entry of its own.
using System;
using System.Collections.Generic;
using System.Text;
using Aspose.Email.Mapi;
using ICSharpCode.SharpZipLib.Zip;

namespace Aspose.Email.Mapi
{
    public class MapiMessage
    {
        internal readonly MailMessage Message;

        private MapiMessage(MailMessage message)
        {
            Message = message;
        }

        public static MapiMessage FromMailMessage(MailMessage message)
        {
            return new MapiMessage(message);
        }
    }
}

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public sealed class PersonalStorage : IDisposable
    {
        internal const string DisplayNameEntry = "DisplayName.txt";
        private readonly ZipOutputStream zip;
        internal readonly HashSet<string> Folders = new HashSet<string>();
        internal int MessageCount;

        private PersonalStorage(string path)
        {
            zip = new ZipOutputStream(System.IO.File.Create(path));
            Store = new MessageStore();
            RootFolder = new FolderInfo(this, string.Empty);
        }

        public MessageStore Store { get; private set; }
        public FolderInfo RootFolder { get; private set; }

        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            return new PersonalStorage(path);
        }

        internal void AddEntry(string name, byte[] data)
        {
            zip.PutNextEntry(new ZipEntry(name));
            zip.Write(data, 0, data.Length);
            zip.CloseEntry();
        }

        public void Dispose()
        {
            AddEntry(DisplayNameEntry, Encoding.UTF8.GetBytes(Store.DisplayName ?? string.Empty));
            zip.Dispose();
        }
    }

    public class MessageStore
    {
        internal string DisplayName;

        public void ChangeDisplayName(string displayName)
        {
            DisplayName = displayName;
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly string path;

        internal FolderInfo(PersonalStorage storage, string path)
        {
            this.storage = storage;
            this.path = path;
        }

        /// <summary>Adds a folder under this one; a folder of the same name may not exist yet.</summary>
        public FolderInfo AddSubFolder(string name)
        {
            string folder = path + name + "/";
            if (!storage.Folders.Add(folder))
                throw new InvalidOperationException("A folder named " + name + " already exists");
            storage.AddEntry(folder, new byte[0]);
            return new FolderInfo(storage, folder);
        }

        public void AddMessage(MapiMessage message)
        {
            System.IO.MemoryStream eml = new System.IO.MemoryStream();
            message.Message.Mime.WriteTo(eml);
            storage.AddEntry(path + (++storage.MessageCount) + ".eml", eml.ToArray());
        }
    }
}
