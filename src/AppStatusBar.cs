/*
 * A bottom-docked status strip with a message label, a clickable logo and a resize-grip image. The
 * label follows measurement start, stop, failure and save events, shows the path on file open, and
 * returns to the help text when a Tools item is clicked; a save message lasts only until the next
 * data packet. OnResize keeps the logo and grip anchored to the right edge and hides the grip
 * while the parent form is maximized, and OnPaint fills the strip with a vertical gradient.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace FENTEDOR
{
	public class AppStatusBar : Panel
	{
		//
		// Variables
		//
		private Label StatusLabel;
		private PictureBox LogoBox;
		private PictureBox ResizeBox;

		//
		// Constructor
		//
		public AppStatusBar()
		{
			StatusLabel = new Label();
			LogoBox = new PictureBox();
			ResizeBox = new PictureBox();
		    ToolTip toolTip = new ToolTip();

			StatusLabel.BackColor = Color.Transparent;
			StatusLabel.Text = AppStrings.StatusBarHelpText;
			StatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            StatusLabel.AutoEllipsis = true;
            // The label has a fixed 640-pixel width, so longer messages such as long file paths
            // are cut with an ellipsis rather than wrapped.
            StatusLabel.Size = new Size(640, 16);
			StatusLabel.Location = new Point(6, 4);
			
			LogoBox.BackColor = Color.Transparent;
            LogoBox.Image = new Bitmap(typeof(AppStatusBar), "Pictures.Logo.png");
            LogoBox.Cursor = Cursors.Hand;
			LogoBox.Size = new Size(80, 20);
            LogoBox.Click += LogoBox_Click;
            // The tooltip text is set on entry and cleared on leave, so the tip exists only while
            // the pointer is over the logo.
            LogoBox.MouseEnter += (sender, e) => toolTip.SetToolTip(LogoBox, AppStrings.StatusBarLogoTtText);
            LogoBox.MouseLeave += (sender, e) => toolTip.SetToolTip(LogoBox, null);

			ResizeBox.BackColor = Color.Transparent;
            ResizeBox.Image = new Bitmap(typeof(AppStatusBar), "Pictures.ResizeIcon.png");
			ResizeBox.Size = new Size(16, 16);

			this.Dock = DockStyle.Bottom;
			this.Height = 24;
			this.DoubleBuffered = true;

            EventManager.SignalManagerMeasurementStart += EventManager_SignalManagerMeasurementStart;
            EventManager.SignalManagerMeasurementStop += EventManager_SignalManagerMeasurementStop;
            EventManager.SignalManagerMeasurementFail += EventManager_SignalManagerMeasurementFail;
            EventManager.SignalManagerMeasurementSave += EventManager_SignalManagerMeasurementSave;
            EventManager.SignalManagerMeasurementData += new MeasurementDataEventHandler(EventManager_SignalManagerMeasurementData);
            EventManager.SignalManagerFileOpen += new FileOpenEventHandler(EventManager_SignalManagerFileOpen);
            EventManager.MainMenuToolsClick += EventManager_MainMenuToolsClick;

			this.Controls.Add(StatusLabel);
			this.Controls.Add(LogoBox);
			this.Controls.Add(ResizeBox);
		}

		//
		// Methods
		//
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			
			// Example: a width of 1000 puts the grip at x 982 and the logo at 890, or at 900 when
			// the form is maximized and the grip is hidden.
			ResizeBox.Location = new Point(this.Width - 18, 6);
            
            Form f = (Form)this.Parent;
			if(f != null)
            {
                ResizeBox.Visible = (f.WindowState == FormWindowState.Maximized ? false : true);
                
				if(f.WindowState != FormWindowState.Maximized)
            	    LogoBox.Location = new Point(this.Width - 110, 2);
                else
            	    LogoBox.Location = new Point(this.Width - 100, 2);
            }
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// The brush spans the full strip height plus 4 pixels in panel coordinates, so filling
			// only the clip rectangle still lines up with the rest of the gradient, and the bottom
			// edge stops just short of ControlLightLight.
			LinearGradientBrush b = new LinearGradientBrush(new Point(this.Width /2, 0), new Point(this.Width / 2, this.Height + 4), 
				SystemColors.Control, SystemColors.ControlLightLight);
			Graphics g = e.Graphics;                      
            g.FillRectangle(b, e.ClipRectangle);
            b.Dispose();
		}

        //
        // Events
        //
        private void LogoBox_Click(object sender, EventArgs e)
        {
            PictureBox pb = sender as PictureBox;
            if(pb != null)
            {
                // Any failure to open the target is ignored.
                try
                {
                    Process.Start("www.devicemaker.example");
                }
                catch(Exception)
                { }
            }
        }

        private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
        {
            StatusLabel.Text = AppStrings.StatusBarStartText;
        }

        private void EventManager_SignalManagerMeasurementStop(object sender, EventArgs e)
        {
            StatusLabel.Text = AppStrings.StatusBarStopText;
        }

        private void EventManager_SignalManagerMeasurementFail(object sender, EventArgs e)
        {
            StatusLabel.Text = AppStrings.StatusBarFailText;
        }

        private void EventManager_SignalManagerMeasurementSave(object sender, EventArgs e)
        {
            StatusLabel.Text = AppStrings.StatusBarSaveText;
        }

        private void EventManager_SignalManagerMeasurementData(object sender, MeasurementDataEventArgs e)
        {
            // The check compares against the current label text, so only the save message is
            // replaced; a stop or fail message stays while data keeps arriving.
            if(StatusLabel.Text == AppStrings.StatusBarSaveText)
            {
                StatusLabel.Text = AppStrings.StatusBarStartText;
            }
        }

        private void EventManager_SignalManagerFileOpen(object sender, FileOpenEventArgs e)
        {
            StatusLabel.Text = e.Path;
        }

        private void EventManager_MainMenuToolsClick(object sender, EventArgs e)
        {
            // Clicking any Tools item returns the label to the help text.
            StatusLabel.Text = AppStrings.StatusBarHelpText;
        }
	}
}
