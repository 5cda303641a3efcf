// Stand-in for Aspose.Email (a paid library that cannot be had here): the mail message and the
// mboxrd reader and writer, with only the members the wizard calls. Messages are parsed and
// written by MimeKit; the mboxrd framing (">From " quoting) is done here.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        internal readonly MimeMessage Mime;

        internal MailMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        public string Subject { get { return Mime.Subject; } }
        public string From { get { return Mime.From.ToString(); } }
        public string To { get { return Mime.To.ToString(); } }
        public DateTime Date { get { return Mime.Date.DateTime; } }
        public string Body { get { return Mime.TextBody ?? Mime.HtmlBody; } }

        public void Save(string path)
        {
            Mime.WriteTo(path);
        }
    }
}

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;
        private bool inMessage;

        public MboxrdStorageReader(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        /// <summary>
        /// Returns the next message, or null at the end of the mailbox. Lines before the first
        /// "From " line are skipped; one '>' is taken off each quoted ">From " line.
        /// </summary>
        public MailMessage ReadNextMessage()
        {
            MemoryStream message = new MemoryStream();
            // Each line is written when the next one comes, so the blank line that ends a
            // message in the mailbox can be left out.
            byte[] pending = null;
            byte[] line;
            while ((line = ReadLine()) != null)
            {
                int quotes = QuotesBeforeFrom(line);
                if (quotes == 0)
                {
                    if (inMessage)
                        return Parse(message, pending);
                    inMessage = true;
                    continue;
                }
                if (!inMessage)
                    continue;
                if (pending != null)
                    message.Write(pending, 0, pending.Length);
                pending = line;
                if (quotes > 0)
                {
                    pending = new byte[line.Length - 1];
                    Array.Copy(line, 1, pending, 0, pending.Length);
                }
            }
            if (!inMessage)
                return null;
            inMessage = false;
            return Parse(message, pending);
        }

        private static MailMessage Parse(MemoryStream message, byte[] lastLine)
        {
            if (lastLine != null && lastLine[0] != '\r' && lastLine[0] != '\n')
                message.Write(lastLine, 0, lastLine.Length);
            message.Position = 0;
            return new MailMessage(MimeMessage.Load(message));
        }

        /// <summary>The number of '>' before a "From " that starts the line, or -1 if there is none.</summary>
        internal static int QuotesBeforeFrom(byte[] line)
        {
            int quotes = 0;
            while (quotes < line.Length && line[quotes] == '>')
                quotes++;
            if (line.Length - quotes < 5 || Encoding.ASCII.GetString(line, quotes, 5) != "From ")
                return -1;
            return quotes;
        }

        private byte[] ReadLine()
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != -1)
            {
                line.WriteByte((byte)b);
                if (b == '\n')
                    break;
            }
            return line.Length == 0 ? null : line.ToArray();
        }

        public void Dispose()
        {
            if (!leaveOpen)
                stream.Dispose();
        }
    }

    public class MboxrdStorageWriter : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;

        public MboxrdStorageWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        /// <summary>
        /// Appends the message after a "From " separator line; every line that starts with
        /// '>'s and "From " gets one more '>', and a blank line ends the message.
        /// </summary>
        public void WriteMessage(MailMessage message)
        {
            MailboxAddress sender = null;
            foreach (MailboxAddress mailbox in message.Mime.From.Mailboxes)
            {
                sender = mailbox;
                break;
            }
            string separator = "From " + (sender == null ? "MAILER-DAEMON" : sender.Address) + " " +
                message.Mime.Date.UtcDateTime.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n";
            Write(Encoding.ASCII.GetBytes(separator));

            MemoryStream body = new MemoryStream();
            message.Mime.WriteTo(FormatOptions.Default, body);
            byte[] bytes = body.ToArray();
            int start = 0;
            while (start < bytes.Length)
            {
                int end = Array.IndexOf(bytes, (byte)'\n', start);
                end = end == -1 ? bytes.Length : end + 1;
                byte[] line = new byte[end - start];
                Array.Copy(bytes, start, line, 0, line.Length);
                if (MboxrdStorageReader.QuotesBeforeFrom(line) >= 0)
                    stream.WriteByte((byte)'>');
                Write(line);
                start = end;
            }
            if (bytes.Length > 0 && bytes[bytes.Length - 1] != '\n')
                stream.WriteByte((byte)'\n');
            stream.WriteByte((byte)'\n');
        }

        private void Write(byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            if (!leaveOpen)
                stream.Dispose();
        }
    }
}
