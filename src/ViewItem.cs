/*
 * Displays one contact's birthday summary on a Windows Mobile form: name, birth date, completed
 * years, days until the next birthday, its weekday, and a zodiac sign with a picture. The caller
 * sets the public item field before the form loads. OnLoad finds the matching Pocket Outlook
 * contact and builds the display strings. OnPaint draws those strings, the background image, the
 * contact photo and the sign image. The constructor loads every image from embedded resources
 * once, and the strings stay empty when no contact matches.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace JalroRex
{
	/// <summary>
	/// Shows the birthday details of a single contact.
	/// </summary>
	public class ViewItem : Form
	{
		#region pictures of the signs
		private Bitmap aquarius = null;
		private Bitmap aries = null;
		private Bitmap cancer = null;
		private Bitmap capricorn = null;
		private Bitmap gemini = null;
		private Bitmap leo = null;
		private Bitmap libra = null;
		private Bitmap pisces = null;
		private Bitmap sagittarius = null;
		private Bitmap scorpio = null;
		private Bitmap taurus = null;
		private Bitmap virgo = null;
		#endregion
		/// <summary>
		/// Makes the top-left pixel color of the background image transparent; it is used only when
		/// drawing the sign pictures.
		/// </summary>
		private ImageAttributes ia;
		/// <summary>
		/// Must be set by the caller before Load fires, because OnLoad reads item.Id without a null
		/// check.
		/// </summary>
		public JalroRex.Item item;
		private Contact contact;
		/// <summary>
		/// Captured once in the constructor and not updated after rotation, so text centering and
		/// the bottom-left sign position keep the first client size.
		/// </summary>
		private Rectangle border;
		/// <summary>
		/// Destination rectangle for the sign picture; its starting size is replaced in every
		/// OnPaint by one of the two layouts.
		/// </summary>
		private Rectangle zPict;
		private Bitmap bmp;
		private Bitmap photo;
		private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		#region strings
		private string textName = "";
		private string textBirthday = "";
		private string textYears = "";
		private string textDays = "";
		private string textDayOfWeek = "";
		/// <summary>
		/// Also acts as the key of the switch in OnPaint, so its values must match the case labels
		/// exactly.
		/// </summary>
		private string textZodiac = "";
		#endregion
		#region brushes and fonts
		private SolidBrush brush = new SolidBrush(Color.White);
		private SolidBrush blackBrush = new SolidBrush(Color.Black);
		private Font fontHeader = new Font("Verdana", 11, FontStyle.Bold);
		private Font font = new Font("Verdana", 9, FontStyle.Bold);
		#endregion

		public ViewItem()
		{
			InitializeComponent();

			border = ClientRectangle;

			// In a landscape client area narrower than 450 pixels, the text column is limited to
			// 240 pixels, which leaves room for the sign picture placed at x = 250 in OnPaint.
			if (border.Width > 240 && border.Width < 450 && border.Height<border.Width)
			{
				border.Width = 240;
			}
			System.Reflection.Assembly asm =
				System.Reflection.Assembly.GetExecutingAssembly();
			System.IO.Stream stream =
				asm.GetManifestResourceStream("JalroRex.balloons_back.gif");
			// Resource names must match the embedded names exactly; a wrong name gives a null
			// stream and the Bitmap constructor fails.
			bmp = new Bitmap(stream);

			ia = new ImageAttributes();
			ia.SetColorKey(bmp.GetPixel(0, 0), bmp.GetPixel(0, 0));

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Aquarius(water-bearer).gif");
			aquarius = new Bitmap(stream);
			zPict = new Rectangle( 0, 0, aquarius.Width, aquarius.Height );

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Aries(ram).gif");
			aries = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Cancer(crab).gif");
			cancer = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Capricorn(horned-goat).gif");
			capricorn = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Gemini(twins).gif");
			gemini = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Leo(lion).gif");
			leo = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Libra(scales).gif");
			libra = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Pisces(fish).gif");
			pisces = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Sagittarius(archer).gif");
			sagittarius = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Scorpio(scorpion).gif");
			scorpio = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Taurus(bull).gif");
			taurus = new Bitmap(stream);

			stream = asm.GetManifestResourceStream("JalroRex.zodiac.Virgo(virgin).gif");
			virgo = new Bitmap(stream);
		}
		private void menuItem1_Click(object sender, EventArgs e)
		{
			// When the form is shown modally, assigning DialogResult closes it and returns OK to
			// the caller.
			DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// initializes our form's controls with values from "item" object
		/// sent form the main form.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			OutlookSession outlookSession = new OutlookSession();

			contact = null;
			// Linear scan over all contacts. If no ItemId matches, contact stays null and the
			// strings keep their previous values, which are empty on first load.
			foreach (Contact cItem in outlookSession.Contacts.Items)
			{
				if (cItem.ItemId == item.Id)
				{
				  contact = cItem;
				  break;
				}
			}
			// Releases any photo from a previous load before it is replaced or cleared.
			if (photo != null) photo.Dispose();
			photo = null;
			if (contact != null)
			{
				DateTime now = DateTime.Today;
				textName = contact.FirstName + " " + contact.LastName;
				textBirthday = contact.Birthday.ToLongDateString();
				// Clamps the day to the month's length. For example, day 29 of month 2 becomes day
				// 28 in a year where that month has 28 days, so the constructor does not throw.
				DateTime bd = new DateTime(now.Year, contact.Birthday.Month,
					Math.Min(contact.Birthday.Day, DateTime.DaysInMonth(now.Year, contact.Birthday.Month)));
				// A year counts only once this year's birthday has come.
				textYears = "Full years: " + (now.Year - contact.Birthday.Year - (bd > now ? 1 : 0)).ToString();
				if (contact.Picture != null)
				{
					photo = new Bitmap(contact.Picture);
				}
				// Both dates fall at midnight, so a birthday that is today is not rolled over and
				// yields zero days; only a birthday already past moves to next year, clamped the
				// same way.
				if (bd.CompareTo(now) < 0)
				{
					bd = new DateTime(now.Year + 1,
						contact.Birthday.Month,
						Math.Min(contact.Birthday.Day, DateTime.DaysInMonth(now.Year + 1, contact.Birthday.Month)));
				}
				// Whole days from today to the next birthday. For example, a birthday three days
				// ahead gives days.Days = 3.
				TimeSpan days = bd - now;
				textDayOfWeek = "Day of week this year: " + bd.DayOfWeek.ToString();
				// The twelve ranges together cover every day of the year, so exactly one sign is
				// always chosen. Capricorn is the range that wraps from month 12 into month 1.
				if (contact.Birthday.Month == 3 && contact.Birthday.Day >= 21 ||
					contact.Birthday.Month == 4 && contact.Birthday.Day <= 20)
				{
					textZodiac = "Aries";
				}
				else if (contact.Birthday.Month == 4 && contact.Birthday.Day >= 21 ||
					contact.Birthday.Month == 5 && contact.Birthday.Day <= 21)
				{
					textZodiac = "Taurus";
				}
				else if (contact.Birthday.Month == 5 && contact.Birthday.Day >= 22 ||
					contact.Birthday.Month == 6 && contact.Birthday.Day <= 21)
				{
					textZodiac = "Gemini";
				}
				else if (contact.Birthday.Month == 6 && contact.Birthday.Day >= 22 ||
					contact.Birthday.Month == 7 && contact.Birthday.Day <= 23)
				{
					textZodiac = "Cancer";
				}
				else if (contact.Birthday.Month == 7 && contact.Birthday.Day >= 24 ||
					contact.Birthday.Month == 8 && contact.Birthday.Day <= 23)
				{
					textZodiac = "Leo";
				}
				else if (contact.Birthday.Month == 8 && contact.Birthday.Day >= 24 ||
					contact.Birthday.Month == 9 && contact.Birthday.Day <= 23)
				{
					textZodiac = "Virgo";
				}
				else if (contact.Birthday.Month == 9 && contact.Birthday.Day >= 24 ||
					contact.Birthday.Month == 10 && contact.Birthday.Day <= 23)
				{
					textZodiac = "Libra";
				}
				else if (contact.Birthday.Month == 10 && contact.Birthday.Day >= 24 ||
					contact.Birthday.Month == 11 && contact.Birthday.Day <= 22)
				{
					textZodiac = "Scorpio";
				}
				else if (contact.Birthday.Month == 11 && contact.Birthday.Day >= 23 ||
					contact.Birthday.Month == 12 && contact.Birthday.Day <= 21)
				{
					textZodiac = "Sagittarius";
				}
				else if (contact.Birthday.Month == 12 && contact.Birthday.Day >= 22 ||
					contact.Birthday.Month == 1 && contact.Birthday.Day <= 20)
				{
					textZodiac = "Capricorn";
				}
				else if (contact.Birthday.Month == 1 && contact.Birthday.Day >= 21 ||
					contact.Birthday.Month == 2 && contact.Birthday.Day <= 19)
				{
					textZodiac = "Aquarius";
				}
				else if (contact.Birthday.Month == 2 && contact.Birthday.Day >= 20 ||
					contact.Birthday.Month == 3 && contact.Birthday.Day <= 20)
				{
					textZodiac = "Pisces";
				}
				if (days.Days == 0)
				{
					textDays = "Birthday is today!!";
				}
				else
				{
					textDays = "Days left till the birthday: " + days.Days.ToString();
				}
			}
		}
		private void menuItem2_Click(object sender, EventArgs e)
		{
			// Opens the system's own contact dialog; it does nothing when no contact matched.
			if (contact != null) contact.ShowDialog();
		}
		/// <summary>
		/// Left empty so no separate background erase happens; OnPaint fills the whole client area
		/// itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// The client area changes when the screen turns or the form is resized.
			g.FillRectangle(brush, ClientRectangle);
			SizeF size;
			// Vertical cursor for the stacked text lines; each line advances it by the measured
			// height plus a small gap.
			int textY = 15;

			g.DrawImage(bmp, 5, 5);
			size = g.MeasureString(textName, fontHeader);
			// The name and birth date are centered within border.Width, not the current client
			// width.
			g.DrawString(textName, fontHeader, blackBrush,
				(border.Width - size.Width) / 2, textY);
			textY += ((int)size.Height + 5);
			size = g.MeasureString(textBirthday, font);
			g.DrawString(textBirthday, font, blackBrush,
				(border.Width - size.Width) / 2, textY);
			textY += ((int)size.Height + 8);
			size = g.MeasureString(textYears, font);
			g.DrawString(textYears, font, blackBrush, 5, textY);
			textY += ((int)size.Height + 4);
			size = g.MeasureString(textDays, font);
			g.DrawString(textDays, font, blackBrush, 5, textY);
			textY += ((int)size.Height + 4);
			size = g.MeasureString(textDayOfWeek, font);
			g.DrawString(textDayOfWeek, font, blackBrush, 5, textY);
			textY += ((int)size.Height + 4);
			int photoX, photoY;
			// Landscape layout: the sign sits at the top right as a 70×70 image with its label
			// right-aligned below it. Otherwise it sits at the bottom left with its label just
			// above it.
			if (Size.Height < Size.Width && border.Width < 450)
			{
				zPict.X = 250;
				zPict.Y = 5;
				zPict.Width = 70;
				zPict.Height = 70;
				size = g.MeasureString(textZodiac, font);
				g.DrawString(textZodiac, font, blackBrush,
					ClientSize.Width - 5 - size.Width, zPict.Height + 3);
			}
			else
			{
				zPict.X = 5;
				// Places the picture 5 pixels above the bottom of the stored border rectangle,
				// using the Aries image height for every sign.
				zPict.Y = border.Height - border.Y-5 - aries.Height;
				zPict.Width = aries.Width;
				zPict.Height = aries.Height;
				size = g.MeasureString(textZodiac, font);
				g.DrawString(textZodiac, font, blackBrush,
					5, zPict.Y - 3 - size.Height);
			}
			if (photo != null)
			{
				// The photo is anchored 5 pixels from the bottom-right corner of the current
				// client area and drawn at its natural size.
				photoX = ClientSize.Width - photo.Width - 5;
				photoY = ClientSize.Height - photo.Height - 5;
				g.DrawImage(photo, photoX, photoY);
			}
			// When textZodiac is empty, no case matches and no sign picture is drawn. Each case
			// scales the picture into zPict using the color key set in the constructor.
			switch (textZodiac)
			{
				case "Aries":
					g.DrawImage(aries, zPict,
					0, 0, aries.Width, aries.Height,
					GraphicsUnit.Pixel, ia);
					break;
				case "Taurus":
					g.DrawImage(taurus, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Gemini":
					g.DrawImage(gemini, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Cancer":
					g.DrawImage(cancer, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Leo":
					g.DrawImage(leo, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Virgo":
					g.DrawImage(virgo, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Libra":
					g.DrawImage(libra, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Scorpio":
					g.DrawImage(scorpio, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Sagittarius":
					g.DrawImage(sagittarius, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Capricorn":
					g.DrawImage(capricorn, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Aquarius":
					g.DrawImage(aquarius, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
				case "Pisces":
					g.DrawImage(pisces, zPict,
						0, 0, aries.Width, aries.Height,
						GraphicsUnit.Pixel, ia);
					break;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer components container is disposed here.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds a menu with Ok and Contact commands and wires Load to OnLoad, so the strings are
		/// filled before the first paint.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewItem));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Ok";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Contact";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// ViewItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "ViewItem";
			this.Text = "NS Birthday";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
