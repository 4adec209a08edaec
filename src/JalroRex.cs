/*
 * Lists Pocket Outlook contacts that have a birthday, with the days left until each one's next
 * birthday, in a Windows Mobile form. OnLoad reads each contact and works out its next birthday,
 * this year or next. It stores one Item per named contact in items and then calls Sort. Sort
 * orders that list with the shared ItemComparer and rebuilds the ListView rows in the same order.
 * The sort menu entries switch the comparer's sortByName flag and sort again, and activating a row
 * maps its index back to items to open the ViewItem dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Collections;
using System.Drawing;

namespace JalroRex
{
    public class JalroRex : Form
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private ListView BirthdayList;
        private ColumnHeader columnName;
        private ColumnHeader columnDays;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuItem5;
        private MenuItem menuItem6;
        private ImageList imageList1;
        private MenuItem menuItem8;
        private MenuItem menuItem7;
        /// <summary>
        /// Shared by Sort and both sort menu handlers, but only created in OnLoad, so Sort must not
        /// run before the form has loaded.
        /// </summary>
        private ItemComparer iComparer;
        /// <summary>
        /// After each Sort, entries sit in the same order as the ListView rows.
        /// </summary>
        private ArrayList items;
        private ViewItem vi;
        private About about;

        public class Item
        {
            public string Name;
            public string Date;
            /// <summary>
            /// Whole days from today to the next birthday; 0 when the birthday is today.
            /// </summary>
            public int Days;
            public ItemId Id;

            public Item(string name, string dt, int days)
            {
                Name = name;
                Date = dt;
                Days = days;
            }
        }

        // This class allows you to compare one Item to another.
        public class ItemComparer : IComparer
        {
            /// <summary>
            /// False orders by Days ascending; true orders by Name using string.CompareTo.
            /// </summary>
            public bool sortByName;

            // NOTE: According to IComparable interface implementation,
            // the return value should be one of the following:
            // less than zero - x is less than y
            // zero - x equals y
            // greater then zero = x is greater than y

            public ItemComparer()
            {
                sortByName = false;
            }

            /// <summary>
            /// Both arguments are cast to Item, so the sorted list must hold only Item objects; for
            /// example, Days 3 against 10 returns -1.
            /// </summary>
            public int Compare(object x, object y)
            {
                Item temp1 = (Item)x;
                Item temp2 = (Item)y;
                int retVal;

                if (!sortByName)
                {
                    if (temp1.Days < temp2.Days)
                    {
                        retVal = -1;
                    }
                    else if (temp1.Days == temp2.Days)
                    {
                        retVal = 0;
                    }
                    else
                    {
                        retVal = 1;
                    }
                }
                else
                {
                    retVal = temp1.Name.CompareTo(temp2.Name);
                }
                return retVal;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JalroRex));
            this.mainMenu1 = new MainMenu();
            this.menuItem1 = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.menuItem8 = new MenuItem();
            this.menuItem4 = new MenuItem();
            this.menuItem5 = new MenuItem();
            this.menuItem6 = new MenuItem();
            this.menuItem7 = new MenuItem();
            this.menuItem3 = new MenuItem();
            this.BirthdayList = new ListView();
            this.columnName = new ColumnHeader();
            this.columnDays = new ColumnHeader();
            this.imageList1 = new ImageList();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Select";
            this.menuItem1.Click += new EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuItem8);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            this.menuItem2.MenuItems.Add(this.menuItem5);
            this.menuItem2.MenuItems.Add(this.menuItem6);
            this.menuItem2.MenuItems.Add(this.menuItem7);
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.Text = "Menu";
            // 
            // menuItem8
            // 
            this.menuItem8.Text = "Exit";
            this.menuItem8.Click += new EventHandler(this.menuItem8_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // menuItem5
            // 
            this.menuItem5.Checked = true;
            this.menuItem5.Text = "Sort by column \"Days left\"";
            this.menuItem5.Click += new EventHandler(this.menuItem5_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Sort by column \"Name\"";
            this.menuItem6.Click += new EventHandler(this.menuItem6_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Text = "-";
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "About";
            this.menuItem3.Click += new EventHandler(this.menuItem3_Click);
            // 
            // BirthdayList
            // 
            this.BirthdayList.Columns.Add(this.columnName);
            this.BirthdayList.Columns.Add(this.columnDays);
            this.BirthdayList.Dock = DockStyle.Fill;
            this.BirthdayList.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.BirthdayList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.BirthdayList.Location = new Point(0, 0);
            this.BirthdayList.Name = "BirthdayList";
            this.BirthdayList.Size = new Size(240, 268);
            this.BirthdayList.TabIndex = 0;
            this.BirthdayList.View = View.Details;
            this.BirthdayList.ItemActivate += new EventHandler(this.OnActivate);
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 60;
            // 
            // columnDays
            // 
            this.columnDays.Text = "Days";
            this.columnDays.TextAlign = HorizontalAlignment.Right;
            this.columnDays.Width = 60;
            // 
            // imageList1
            // 
            this.imageList1.Images.Clear();
            this.imageList1.Images.Add((Image)resources.GetObject("resource"));
            this.imageList1.Images.Add((Image)resources.GetObject("resource1"));
            this.imageList1.Images.Add((Image)resources.GetObject("resource2"));
            this.imageList1.Images.Add((Image)resources.GetObject("resource3"));
            // 
            // JalroRex
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.BirthdayList);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Menu = this.mainMenu1;
            this.Name = "JalroRex";
            this.Text = "NS Birthday";
            this.Load += new EventHandler(this.OnLoad);
            this.ResumeLayout(false);
        }

        public JalroRex()
        {
            InitializeComponent();
            // Both dialogs are built once here and reused for every later ShowDialog call.
            vi = new ViewItem();
            about = new About();
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            // The Select soft key reuses row activation, which does nothing when no row is
            // selected.
            OnActivate(sender, e);
        }

        private void OnLoad(object sender, EventArgs e)
        {
            items = new System.Collections.ArrayList();
            OutlookSession os;
            Item i;
            DateTime dtThisYear;
            DateTime now = DateTime.Today;

            os = new OutlookSession();
            
            BirthdayList.FullRowSelect = true;
            BirthdayList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            BirthdayList.SmallImageList = imageList1;
            BirthdayList.BackColor = Color.LightSteelBlue;
            

            // With a client width of 240 the second branch gives the days column 50, and the name
            // column gets the list width minus 50 minus 4.
            if(ClientSize.Width < 180)
            {
                columnDays.Width = 35;
            }
            else if(ClientSize.Width < 241)
            {
                columnDays.Width = 50;
            }
            else if(ClientSize.Width < 321)
            {
                columnDays.Width = 60;
            }
            else
            {
                columnDays.Width = 100;
            }

            columnName.Width = BirthdayList.Size.Width - columnDays.Width - 4; 

            foreach (Contact cont in os.Contacts.Items)
            {
                // Only birthdays whose year is after 1850 are listed; other contacts are skipped.
                if (cont.Birthday.Year > 1850)
                {
                    // Clamping to the month's length turns a 29 February birthday into 28 February
                    // in a non-leap year instead of throwing from the DateTime constructor.
                    int day = Math.Min(cont.Birthday.Day, DateTime.DaysInMonth(now.Year, cont.Birthday.Month));
                    dtThisYear = new DateTime(now.Year, cont.Birthday.Month, day);

                    // A date earlier than today moves to next year, while a birthday today stays
                    // put with 0 days left; for example, on 10 March a 5 March birthday yields
                    // next year's date.
                    if (dtThisYear.CompareTo(now) < 0)
                    {
                        day = Math.Min(cont.Birthday.Day, DateTime.DaysInMonth(now.Year + 1, cont.Birthday.Month));
                        dtThisYear = new DateTime(now.Year + 1, cont.Birthday.Month, day);
                    }

                    // Both dates are at midnight, so ts.Days counts whole days.
                    TimeSpan ts = dtThisYear - now;

                    // Names are shown as "Last, First" or whichever part is present; a contact
                    // with neither name is skipped by continue.
                    if(cont.FirstName != "" && cont.LastName != "") 
                        i = new Item(cont.LastName + ", " + cont.FirstName, cont.Birthday.ToLongDateString(), ts.Days);
                    else if(cont.LastName != "")
                        i = new Item(cont.LastName, cont.Birthday.ToLongDateString(), ts.Days);
                    else if(cont.FirstName != "")
                        i = new Item(cont.FirstName, cont.Birthday.ToLongDateString(), ts.Days);
                    else
                        continue;

                    // Set after construction because the Item constructor does not take the id.
                    i.Id = cont.ItemId;

                    items.Add(i);
                }
            }

            iComparer = new ItemComparer();

            iComparer.sortByName = false;

            Sort();
        }

        void Sort()
        {
            bool flipflop = false;

            BirthdayList.Items.Clear();

            // ArrayList.Sort is not stable, so equal keys may change order between sorts; row
            // indices still match because the rows are rebuilt from the sorted list.
            items.Sort(iComparer);

            ListViewItem li;

            foreach (Item i in items)
            {
                li = new ListViewItem(i.Name);
                li.SubItems.Add(i.Days.ToString());

                // Rows alternate starting with yellow: row 0 gets image 1 (or 3 when under 4
                // days), and row 1 is steel blue with image 0 (or 2).
                if (flipflop)
                {
                    flipflop = false;
                    li.BackColor = Color.LightSteelBlue;
                    if (i.Days < 4)
                    {
                        li.ImageIndex = 2;
                    }
                    else
                    {
                        li.ImageIndex = 0;
                    }

                }
                else
                {
                    flipflop = true;
                    li.BackColor = Color.LightGoldenrodYellow;
                    if (i.Days < 4)
                    {
                        li.ImageIndex = 3;
                    }
                    else
                    {
                        li.ImageIndex = 1;
                    }
                }

                BirthdayList.Items.Add(li);
            }
        }

        private void menuItem5_Click(object sender, EventArgs e)
        {
            // Keeps exactly one of the two sort entries checked.
            menuItem5.Checked = true;
            menuItem6.Checked = false;
            iComparer.sortByName = false;
            Sort();
        }

        private void menuItem6_Click(object sender, EventArgs e)
        {
            menuItem6.Checked = true;
            menuItem5.Checked = false;
            iComparer.sortByName = true;
            Sort();
        }

        private void OnActivate(object sender, EventArgs e)
        {
            if (BirthdayList.SelectedIndices.Count > 0)
            {
                // Only the first selected row is used.
                int row = BirthdayList.SelectedIndices[0];

                // Sort builds the rows in the order of items, so the row's index finds its entry
                // even among equal names.
                vi.item = (Item)items[row];
                vi.ShowDialog();
            }
        }

        private void menuItem8_Click(object sender, EventArgs e)
        {
            // Ends the message loop that Program.Main started with Application.Run.
            Application.Exit();
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            about.ShowDialog();
        }
    }
}
