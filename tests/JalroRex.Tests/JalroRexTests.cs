/*
 * Tests the main form from outside. Each test writes a temporary address book in the stub's line
 * format, points the environment variable at it, builds the form and then checks the list rows or
 * clicks menu items. Dialogs that the form opens modally are reached through Modal, whose timer
 * ticks inside the dialog's own message loop. Details builds on Modal to read the detail dialog's
 * private text fields by reflection. Create has to run before the other helpers, because they all
 * use the form field it sets.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share the address book's environment variable and the display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalroRex.Tests
{
    public class JalroRexTests : IDisposable
    {
        /// <summary>
        /// Private string fields of ViewItem, read in this order, so texts[3] is the days-left text
        /// and texts[5] is the sign.
        /// </summary>
        private static readonly string[] DetailFields =
            { "textName", "textBirthday", "textYears", "textDays", "textDayOfWeek", "textZodiac" };
        /// <summary>
        /// GetTempFileName creates an empty file at once. xUnit builds a new instance for every
        /// test, so each test gets its own file, and Dispose deletes it.
        /// </summary>
        private readonly string book = Path.GetTempFileName();
        private JalroRex form;

        public void Dispose()
        {
            // The form is null when a test failed before Create.
            form?.Dispose();
            File.Delete(book);
        }

        // A birthday the given number of days from today, 28 years ago, so that 29 February stays.
        private static DateTime Born(int days)
        {
            return DateTime.Today.AddDays(days).AddYears(-28);
        }

        private static string Line(string first, string last, DateTime birthday)
        {
            // There is no picture field; the stub pads missing fields, and it parses this exact
            // yyyy-MM-dd format.
            return first + ";" + last + ";" + birthday.ToString("yyyy-MM-dd");
        }

        // Writes the address book and creates the main form on it, as the program does.
        private void Create(params string[] lines)
        {
            File.WriteAllLines(book, lines);
            // The variable is set before the form is built, so an address book session the form
            // opens reads this file and not the previous test's.
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_CONTACTS", book);
            form = new JalroRex();
        }

        private ListView Show(params string[] lines)
        {
            Create(lines);
            form.Show();
            // The list is taken to be the form's first control.
            return (ListView)form.Controls[0];
        }

        private static string[] Rows(ListView list)
        {
            // Each row is the name column plus the days-left column, such as "Novak, Anna 10".
            return list.Items.Cast<ListViewItem>().Select(li => li.Text + " " + li.SubItems[1].Text).ToArray();
        }

        private void Click(string text)
        {
            // The second top-level menu holds the sort items, About and Exit; the item is found by
            // its text.
            form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().First(m => m.Text == text).PerformClick();
        }

        // Calls open, which may show a modal dialog; once a form that fits is up, a timer hands it
        // to use, which closes it. Returns whether such a dialog opened and use closed it.
        private static bool Modal(Action open, Func<Form, bool> fits, Action<Form> use)
        {
            bool opened = false;
            int ticks = 0;
            // A Windows Forms timer ticks on the UI thread, so it still fires while open is
            // blocked inside a modal dialog's message loop.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Takes the last matching visible modal form in Application.OpenForms, so that
                // when dialogs are nested the test can aim at the newest one.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && fits(f));
                if (dialog != null && !opened)
                {
                    opened = true;
                    use(dialog);
                }
                else if (++ticks > 100)
                {
                    // A dialog that does not fit, or that use left open, would block the test: close it
                    // and fail.
                    opened = false;
                    timer.Stop();
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        f.Close();
                    }
                }
            };
            timer.Start();
            // Blocks until the dialog closes; if nothing modal opens, this returns at once and
            // opened stays false.
            open();
            timer.Stop();
            return opened;
        }

        private static void Ok(Form dialog)
        {
            // Relies on the dialog's first menu item being Ok, as it is in About.
            dialog.Menu.MenuItems[0].PerformClick();
        }

        // Selects the row and presses Select; returns the details that ViewItem shows, or null when
        // none opened or its Ok did not close it.
        private string[] Details(ListView list, int row)
        {
            string[] texts = null;
            foreach (ListViewItem li in list.Items)
            {
                // Setting Selected on every item leaves this row as the only selection.
                li.Selected = li.Index == row;
            }
            bool closed = Modal(() => form.Menu.MenuItems[0].PerformClick(), f => f is ViewItem, f =>
            {
                texts = DetailFields.Select(name => (string)typeof(ViewItem)
                    .GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).ToArray();
                Ok(f);
            });
            return closed ? texts : null;
        }

        private ListView ShowSample()
        {
            // Five contacts: two with only one name part, one with no name at all, and one with an
            // empty birthday. The expected rows leave out those last two.
            return Show(Line("Anna", "Novak", Born(10)), Line("", "Horvat", Born(5)), Line("Marko", "", Born(20)),
                Line("", "", Born(1)), "Petra;Kovac;");
        }

        [Fact]
        public void ListsContactsWithBirthdayByDaysLeft()
        {
            Assert.Equal(new[] { "Horvat 5", "Novak, Anna 10", "Marko 20" }, Rows(ShowSample()));
        }

        [Fact]
        public void SortsByNameOrDaysAndMovesTheCheckMark()
        {
            ListView list = ShowSample();
            // Sub-items 2 and 3 are the two sort choices, and the test checks that their check
            // marks swap.
            MenuItem byDays = form.Menu.MenuItems[1].MenuItems[2], byName = form.Menu.MenuItems[1].MenuItems[3];

            Click("Sort by column \"Name\"");
            Assert.Equal(new[] { "Horvat 5", "Marko 20", "Novak, Anna 10" }, Rows(list));
            Assert.True(byName.Checked && !byDays.Checked);

            Click("Sort by column \"Days left\"");
            Assert.Equal(new[] { "Horvat 5", "Novak, Anna 10", "Marko 20" }, Rows(list));
            Assert.True(byDays.Checked && !byName.Checked);
        }

        [Fact]
        public void SelectShowsTheContactsDetails()
        {
            string[] texts = Details(ShowSample(), 1);

            Assert.Equal("Anna Novak", texts[0]);
            Assert.Equal(Born(10).ToLongDateString(), texts[1]);
            // Born 28 years ago, ten days from now: 27 full years.
            Assert.Equal("Full years: 27", texts[2]);
            Assert.Equal("Days left till the birthday: 10", texts[3]);
            Assert.Equal("Day of week this year: " + DateTime.Today.AddDays(10).DayOfWeek, texts[4]);
            Assert.NotEqual("", texts[5]);
        }

        [Fact]
        public void ContactOpensTheContactsCard()
        {
            ListView list = ShowSample();
            list.Items[1].Selected = true;
            bool card = false;

            Modal(() => form.Menu.MenuItems[0].PerformClick(), f => f is ViewItem, details =>
            {
                // The card is matched by its caption, which the stub's ShowDialog sets to the
                // trimmed full name.
                card = Modal(() => details.Menu.MenuItems[1].PerformClick(), f => f.Text == "Anna Novak", f => f.Close());
                Ok(details);
            });

            Assert.True(card);
        }

        [Fact]
        public void AboutOpensAndOkClosesIt()
        {
            ShowSample();

            Assert.True(Modal(() => Click("About"), f => f is About, Ok));
        }

        [Fact]
        public void ExitClosesTheMainForm()
        {
            Create();
            bool forced = false;
            // Exit is clicked once the message loop runs. If Exit fails to close the form, guard
            // closes it after five seconds and sets forced, so the test fails and does not hang.
            Timer exit = new Timer { Interval = 200 }, guard = new Timer { Interval = 5000 };
            exit.Tick += (s, e) => { exit.Stop(); Click("Exit"); };
            guard.Tick += (s, e) => { guard.Stop(); forced = true; form.Close(); };
            exit.Start();
            guard.Start();

            // Blocks until the form closes.
            Application.Run(form);
            guard.Stop();

            Assert.False(forced);
            Assert.False(form.Visible);
        }

        [Fact]
        public void CountsDaysLeftToTheNextBirthday()
        {
            DateTime today = DateTime.Today;
            // March 1 minus one day gives 28 February in a common year and 29 February in a leap
            // year. The birthday of 29 February 1996 is expected on that day, and next year's day
            // when this year's has passed.
            DateTime lastOfFebruary = new DateTime(today.Year, 3, 1).AddDays(-1);
            if (lastOfFebruary < today)
            {
                lastOfFebruary = new DateTime(today.Year + 1, 3, 1).AddDays(-1);
            }
            ListView list = Show(Line("A", "Today", Born(0)), Line("B", "Tomorrow", Born(1)),
                Line("C", "Yesterday", Born(-1)), Line("D", "Leap", new DateTime(1996, 2, 29)));

            string[] rows = Rows(list);

            Assert.Contains("Today, A 0", rows);
            Assert.Contains("Tomorrow, B 1", rows);
            // Yesterday's birthday comes round next year: 364 or 365 days, depending on whether a
            // 29 February lies in between.
            Assert.Contains("Yesterday, C " + (today.AddDays(-1).AddYears(1) - today).Days, rows);
            Assert.Contains("Leap, D " + (lastOfFebruary - today).Days, rows);
            // Rows are sorted by days left, so the row index is looked up, not assumed.
            Assert.Equal("Birthday is today!!", Details(list, Array.IndexOf(rows, "Today, A 0"))[3]);
        }

        [Fact]
        public void SignsChangeOnTheirFirstDay()
        {
            var cases = new[]
            {
                new { Day = new DateTime(1990, 12, 21), Sign = "Sagittarius" },
                new { Day = new DateTime(1990, 12, 22), Sign = "Capricorn" },
                new { Day = new DateTime(1991, 1, 20), Sign = "Capricorn" },
                new { Day = new DateTime(1991, 1, 21), Sign = "Aquarius" },
                new { Day = new DateTime(1990, 3, 20), Sign = "Pisces" },
                new { Day = new DateTime(1990, 3, 21), Sign = "Aries" },
            };
            // Last names are the single digits 0 to 5, so sorting by name puts the rows in the
            // order of cases.
            ListView list = Show(cases.Select((c, i) => Line("N", "" + i, c.Day)).ToArray());
            Click("Sort by column \"Name\"");

            // Each pair of cases puts a sign's first day next to the day before it.
            Assert.Equal(cases.Select(c => c.Sign), list.Items.Cast<ListViewItem>().Select(li => Details(list, li.Index)[5]));
        }

        [Fact]
        public void MarksBirthdaysWithinThreeDaysAndAlternatesRowColours()
        {
            ListView list = Show(Line("A", "Two", Born(2)), Line("B", "Three", Born(3)), Line("C", "Four", Born(4)),
                Line("D", "Five", Born(5)));

            // The image index drops by one for each day further away: 3 at two days, down to 0 at
            // five.
            Assert.Equal(new[] { 3, 2, 1, 0 }, list.Items.Cast<ListViewItem>().Select(li => li.ImageIndex));
            Assert.Equal(new[] { Color.LightGoldenrodYellow, Color.LightSteelBlue, Color.LightGoldenrodYellow, Color.LightSteelBlue },
                list.Items.Cast<ListViewItem>().Select(li => li.BackColor));
        }

        [Fact]
        public void SelectWithNoRowSelectedOpensNothing()
        {
            ShowSample();

            // Since fits accepts any form, false means that no modal dialog of any kind opened and
            // was closed by Ok.
            Assert.False(Modal(() => form.Menu.MenuItems[0].PerformClick(), f => true, Ok));
        }
    }
}
