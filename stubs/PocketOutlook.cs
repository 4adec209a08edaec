// Stand-in for the Windows Mobile Pocket Outlook address book (Microsoft.WindowsMobile.PocketOutlook),
// which exists only on the device. It holds just the members that NS Birthday calls and reads the
// address book from the text file named by the environment variable POCKETOUTLOOK_CONTACTS, one
// contact a line: "first name;last name;birthday;picture", the birthday as yyyy-MM-dd (empty when
// the contact has none) and the picture an optional image file relative to the address book's folder.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    /// <summary>
    /// A session reads the address book anew; an absent file is an empty address book.
    /// </summary>
    public class OutlookSession
    {
        public ContactFolder Contacts { get; } = new ContactFolder();

        public OutlookSession()
        {
            string path = Environment.GetEnvironmentVariable("POCKETOUTLOOK_CONTACTS");
            if (!File.Exists(path))
            {
                return;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            string[] lines = File.ReadAllLines(path);
            for (int line = 0; line < lines.Length; line++)
            {
                // Missing trailing fields read as empty.
                string[] fields = (lines[line] + ";;;").Split(';');
                Contacts.Items.Add(new Contact(new ItemId(line), fields[0], fields[1], fields[2], fields[3], folder));
            }
        }
    }

    public class ContactFolder
    {
        public List<Contact> Items { get; } = new List<Contact>();
    }

    public class Contact
    {
        private readonly string picture;

        internal Contact(ItemId id, string firstName, string lastName, string birthday, string picture, string folder)
        {
            ItemId = id;
            FirstName = firstName;
            LastName = lastName;
            // A contact with no birthday gets the earliest date, as an unset birthday on the device
            // has a year long before 1850.
            Birthday = birthday == "" ? DateTime.MinValue
                : DateTime.ParseExact(birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            this.picture = picture == "" ? null : Path.Combine(folder, picture);
        }

        public ItemId ItemId { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public DateTime Birthday { get; }

        /// <summary>
        /// The contact's photo, or null when it has none.
        /// </summary>
        public Bitmap Picture
        {
            get { return picture == null ? null : new Bitmap(picture); }
        }

        /// <summary>
        /// Shows the contact's card: its full name, also as the caption, and its birthday as a long date.
        /// </summary>
        public DialogResult ShowDialog()
        {
            string name = (FirstName + " " + LastName).Trim();
            return MessageBox.Show(name + "\n" + Birthday.ToLongDateString(), name);
        }
    }

    /// <summary>
    /// Identifies a contact by its line in the address book, so it is the same in every session.
    /// </summary>
    public class ItemId
    {
        private readonly int line;

        internal ItemId(int line)
        {
            this.line = line;
        }

        public static bool operator ==(ItemId a, ItemId b)
        {
            return Equals(a, b);
        }

        public static bool operator !=(ItemId a, ItemId b)
        {
            return !Equals(a, b);
        }

        public override bool Equals(object obj)
        {
            return obj is ItemId other && other.line == line;
        }

        public override int GetHashCode()
        {
            return line;
        }
    }
}
