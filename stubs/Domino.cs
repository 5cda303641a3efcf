// Plain stand-in for the Lotus Notes client's Domino objects (a host program that cannot run
// here), with only the members the wizard calls. A database is a text file at its path: its ACL
// entries and, for each saved document, a block of "item: value" lines and its folder.
using System;
using System.IO;
using System.Text;

namespace Domino
{
    public enum ACLLEVEL
    {
        ACLLEVEL_NOACCESS,
        ACLLEVEL_DEPOSITOR,
        ACLLEVEL_READER
    }

    public class NotesSession
    {
        public void Initialize(string password)
        {
        }

        public string NotesVersion
        {
            get { return "Release 9.0.1"; }
        }

        public NotesDatabase GetDatabase(string server, string file, bool createOnFail)
        {
            return new NotesDatabase(file);
        }
    }

    public class NotesSessionClass : NotesSession
    {
    }

    public class NotesDatabase
    {
        private readonly string path;

        internal NotesDatabase(string path)
        {
            this.path = path;
        }

        public NotesDatabase CreateFromTemplate(string server, string file, bool inherit, int maxSize)
        {
            File.WriteAllText(file, "Template: " + path + Environment.NewLine);
            return new NotesDatabase(file);
        }

        public void GrantAccess(string name, ACLLEVEL level)
        {
            File.AppendAllText(path, "ACL " + name + ": " + level + Environment.NewLine);
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(path);
        }
    }

    public class NotesDocument
    {
        private readonly string path;
        private readonly StringBuilder items = new StringBuilder();

        internal NotesDocument(string path)
        {
            this.path = path;
        }

        public object ReplaceItemValue(string itemName, object value)
        {
            items.Append(itemName).Append(": ").Append(value).Append(Environment.NewLine);
            return value;
        }

        public bool Save(bool force, bool makeResponse)
        {
            File.AppendAllText(path, Environment.NewLine + items);
            return true;
        }

        public void PutInFolder(string folderName)
        {
            File.AppendAllText(path, "Folder: " + folderName + Environment.NewLine);
        }
    }
}
