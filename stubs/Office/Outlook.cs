// Stand-in for Outlook's interop (Microsoft.Office.Interop.Outlook), which needs Outlook itself.
// Only the members the add-in calls; the host that plays Outlook fills them. On Windows the
// real interop assembly replaces it.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Outlook itself.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// The window on top, set by the host.
        /// </summary>
        public object Window { get; set; }

        public object ActiveWindow()
        {
            return Window;
        }
    }

    /// <summary>
    /// The main window, showing folders.
    /// </summary>
    public class Explorer
    {
    }

    /// <summary>
    /// A window showing one item.
    /// </summary>
    public class Inspector
    {
        public Inspector(object currentItem)
        {
            CurrentItem = currentItem;
        }

        public object CurrentItem { get; }
    }

    /// <summary>
    /// A mail with its HTML body and attachments.
    /// </summary>
    public class MailItem
    {
        public string HTMLBody { get; set; } = string.Empty;

        public Attachments Attachments { get; } = new Attachments();
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    /// <summary>
    /// The attachments of a mail.
    /// </summary>
    public class Attachments : IEnumerable<Attachment>
    {
        private readonly List<Attachment> _attachments = new List<Attachment>();

        /// <summary>
        /// Attaches a copy of the file at Source, so the caller may delete the file afterwards.
        /// </summary>
        public Attachment Add(object Source, object Type, object Position, object DisplayName)
        {
            Attachment attachment = new Attachment(File.ReadAllBytes((string)Source));
            _attachments.Add(attachment);
            return attachment;
        }

        public IEnumerator<Attachment> GetEnumerator()
        {
            return _attachments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One attachment, holding its own copy of the file's bytes.
    /// </summary>
    public class Attachment
    {
        private readonly byte[] _content;

        public Attachment(byte[] content)
        {
            _content = content;
        }

        public int Size => _content.Length;

        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    /// <summary>
    /// MAPI properties of an item, by schema name.
    /// </summary>
    public class PropertyAccessor
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public void SetProperty(string SchemaName, object Value)
        {
            _properties[SchemaName] = Value;
        }

        public object GetProperty(string SchemaName)
        {
            return _properties[SchemaName];
        }
    }
}
