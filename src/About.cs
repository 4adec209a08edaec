/*
 * A small dialog that shows a fixed text about the program, docked to fill the window and centred,
 * and closes through its single Ok menu item.
 */
using System;
using System.Windows.Forms;

namespace JalroRex
{
	/// <summary>
	/// Names the program and says what it does.
	/// </summary>
	public class About : Form
	{
		private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;
		private MenuItem menuItem1;
		private Label label1;

		public About()
		{
			InitializeComponent();
		}
		private void menuItem1_Click(object sender, EventArgs e)
		{
			// When the form is shown with ShowDialog, setting DialogResult closes it and hands OK
			// back to the caller.
			DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Ok";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Name = "label1";
			this.label1.Text = "NS Birthday\n\nLists the contacts that have a birthday, with the days left until the next one.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "About";
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
