/*
 * Lays out three child panels inside a bordered panel that fills its parent: a fixed-width column
 * on the left, a fixed-height strip along the bottom, and a graphics area that takes the remaining
 * space. Two small arrow markers, one in the left column's top corner and one in the bottom
 * strip's right corner, each show or hide one of these panels, and F9 and F10 from the main form's
 * key command event click them from code. Each click flips a shared visibility flag and recomputes
 * every size and location. OnResize runs the same four-case layout so a resize keeps whichever
 * panels are hidden. The marker classes raise their own Click event and redraw their arrow after
 * every toggle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FENTEDOR
{
    /// <summary>
    /// Host panel whose layout keeps a 4 pixel margin to its client edges and an 8 pixel gap
    /// between panels, with the left column 312 pixels wide and the bottom strip 200 pixels high.
    /// </summary>
    public class AppMainPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Both flags start true and are read by OnResize and by both click handlers, so they are
        /// the only state that decides which of the four layouts is applied.
        /// </summary>
        private bool IsPanelControlVisible;
        private bool IsPanelTemperatureVisible;

        //Dock control for sizing runtime panels
        private System.Windows.Forms.Panel PanelGraphics;      //Graphics
        /// <summary>
        /// Bottom strip, 200 pixels high, spanning the width not used by the left column; it gets a
        /// zero size when hidden.
        /// </summary>
        private System.Windows.Forms.Panel PanelTemperature;   //Temperature Profiles
        /// <summary>
        /// Left column, 312 pixels wide and the full client height minus margins; it gets a zero
        /// size when hidden.
        /// </summary>
        private System.Windows.Forms.Panel PanelControl;       //Control Panel

        //Collapse Markers
        private CollapseMarkerH CollapseMarkerControl;    //Collpase marker for Panel Control
        /// <summary>
        /// Each marker's arrow state is kept inside the marker and flips on every click, so it
        /// stays in step with the matching visibility flag only because both start together and
        /// change together.
        /// </summary>
        private CollapseMarkerV CollapseMarkerTemperature; //Collapse marker for Panel Temperature
        //=========================================================================


        public AppMainPanel()
        {
            IsPanelControlVisible = true;
            IsPanelTemperatureVisible = true;

            // The fields are typed as Panel but hold instances of the classes of the same names;
            // this class only sets their Size and Location.
            PanelGraphics = new PanelGraphics();
            PanelTemperature = new PanelTemperature();
            PanelControl = new PanelControl();

            CollapseMarkerControl = new CollapseMarkerH();
            CollapseMarkerTemperature = new CollapseMarkerV();

            //========================
            CollapseMarkerControl.Click += new System.EventHandler(this.CollapseMarkerControl_Click);
            // These attach to the markers' own Click events, which are raised by their left-button
            // handlers and by PerformClick.
            CollapseMarkerTemperature.Click += new System.EventHandler(this.CollapseMarkerTemperature_Click);
            //========================
            this.Dock = DockStyle.Fill;
            BorderStyle = BorderStyle.FixedSingle;
            // Lets F9 and F10 toggle the panels through EventManager_MainFormKeyCommand.
            EventManager.MainFormKeyCommand += EventManager_MainFormKeyCommand;
            //========================
            Controls.Add(CollapseMarkerControl);
            Controls.Add(CollapseMarkerTemperature);
            // The panels are added after both markers, so they lie behind them in the z-order; the
            // control marker is placed inside the left column's area and needs to stay on top of
            // it.
            Controls.Add(PanelControl);
            Controls.Add(PanelTemperature);
            Controls.Add(PanelGraphics);
        }

        /// <summary>
        /// Recomputes the layout from the two visibility flags after the base resize handling,
        /// using the same four cases and numbers as both click handlers; a change to any one copy
        /// needs to be made in all three.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            //=======================================================
            if (IsPanelControlVisible && IsPanelTemperatureVisible)
            {
                // Both panels visible. With a 1000 by 700 client area, the left column becomes 312
                // by 692 at (4, 4).
                PanelControl.Size = new System.Drawing.Size(312, ClientSize.Height - 8);
                PanelControl.Location = new System.Drawing.Point(4, 4);

                // The width is 1000 - 312 - 12 = 676, leaving a 4 pixel margin on the left and
                // right and an 8 pixel gap. The size is set before the location because the
                // location reads PanelTemperature.Height.
                PanelTemperature.Size = new System.Drawing.Size(ClientSize.Width - PanelControl.Width - 12, 200);
                // Placed at (320, 700 - 200 - 4 = 496), so its bottom edge sits 4 pixels above the
                // client bottom.
                PanelTemperature.Location = new System.Drawing.Point(PanelControl.Width + 8, ClientSize.Height - PanelTemperature.Height - 4);

                // The height comes from the temperature strip's Top, so this line has to follow
                // that strip's location. In the example it gives 676 by 496 - 8 = 488, ending 4
                // pixels above the strip.
                PanelGraphics.Size = new System.Drawing.Size(PanelTemperature.Width, PanelTemperature.Top - 8);
                PanelGraphics.Location = new System.Drawing.Point(PanelControl.Width + 8, 4);

                // Inside the left column's top-right corner. In the example it sits at (296, 9),
                // within the column's span of x 4 to 316.
                CollapseMarkerControl.Location = new System.Drawing.Point((PanelControl.Width - 16), 9);
                // Top-right corner of the bottom strip, at (975, 501) in the example.
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 25, (PanelTemperature.Top + 5));
            }
            else if (IsPanelControlVisible == false && IsPanelTemperatureVisible == true)
            {
                // The collapsed column keeps its old location; only its size is zeroed.
                PanelControl.Size = new System.Drawing.Size(0, 0);

                // With the left column hidden, the strip spans the full width. For 1000 by 700 it
                // is 992 by 200 at (4, 496), and the graphics area below becomes 992 by 488 at (4,
                // 4).
                PanelTemperature.Size = new System.Drawing.Size(ClientSize.Width - 8, 200);
                PanelTemperature.Location = new System.Drawing.Point(4, ClientSize.Height - PanelTemperature.Height - 4);

                PanelGraphics.Size = new System.Drawing.Size(PanelTemperature.Width, PanelTemperature.Top - 8);
                PanelGraphics.Location = new System.Drawing.Point(4, 4);

                // With the column gone, its marker moves to the client area's top-left corner so
                // it can still be clicked to bring the column back.
                CollapseMarkerControl.Location = new System.Drawing.Point(9, 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 25, (PanelTemperature.Top + 5));
            }
            else if (IsPanelControlVisible == true && IsPanelTemperatureVisible == false)
            {
                PanelControl.Size = new System.Drawing.Size(312, ClientSize.Height - 8);
                PanelControl.Location = new System.Drawing.Point(4, 4);

                // The strip collapses, and the graphics area takes the full height beside the left
                // column (676 by 692 at (320, 4) for 1000 by 700).
                PanelTemperature.Size = new System.Drawing.Size(0, 0);

                PanelGraphics.Size = new System.Drawing.Size(ClientSize.Width - PanelControl.Width - 12, ClientSize.Height - 8);
                PanelGraphics.Location = new System.Drawing.Point(PanelControl.Width + 8, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point((PanelControl.Width - 16), 9);
                // With no strip to sit on, the temperature marker moves to the client area's
                // bottom-right corner.
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 24, ClientSize.Height - 24);
            }
            else
            {
                PanelControl.Size = new System.Drawing.Size(0, 0);
                PanelTemperature.Size = new System.Drawing.Size(0, 0);

                // Both panels hidden, so the graphics area fills the client area minus the 4 pixel
                // margins, 992 by 692 for 1000 by 700.
                PanelGraphics.Size = new System.Drawing.Size(ClientSize.Width - 8, ClientSize.Height - 8);
                PanelGraphics.Location = new System.Drawing.Point(4, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point(9, 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 24, ClientSize.Height - 24);
            }
        }
        /// <summary>
        /// Runs when the control marker raises Click, from the mouse or from F9. It flips the
        /// column's flag and then applies the same four-case layout as OnResize to the current
        /// client size.
        /// </summary>
        private void CollapseMarkerControl_Click(object sender, System.EventArgs e)
        {
            // The marker raises Click before it flips its own arrow, so the flag and the arrow
            // change on the same click.
            IsPanelControlVisible = !IsPanelControlVisible;

            //=======================================================
            if (IsPanelControlVisible && IsPanelTemperatureVisible)
            {
                PanelControl.Size = new System.Drawing.Size(312, ClientSize.Height - 8);
                PanelControl.Location = new System.Drawing.Point(4, 4);

                PanelTemperature.Size = new System.Drawing.Size(ClientSize.Width - PanelControl.Width - 12, 200);
                PanelTemperature.Location = new System.Drawing.Point(PanelControl.Width + 8, ClientSize.Height - PanelTemperature.Height - 4);

                PanelGraphics.Size = new System.Drawing.Size(PanelTemperature.Width, PanelTemperature.Top - 8);
                PanelGraphics.Location = new System.Drawing.Point(PanelControl.Width + 8, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point((PanelControl.Width - 16), 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 25, (PanelTemperature.Top + 5));
            }
            else if (IsPanelControlVisible == false && IsPanelTemperatureVisible == true)
            {
                PanelControl.Size = new System.Drawing.Size(0, 0);

                PanelTemperature.Size = new System.Drawing.Size(ClientSize.Width - 8, 200);
                PanelTemperature.Location = new System.Drawing.Point(4, ClientSize.Height - PanelTemperature.Height - 4);

                PanelGraphics.Size = new System.Drawing.Size(PanelTemperature.Width, PanelTemperature.Top - 8);
                PanelGraphics.Location = new System.Drawing.Point(4, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point(9, 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 25, (PanelTemperature.Top + 5));
            }
            else if (IsPanelControlVisible == true && IsPanelTemperatureVisible == false)
            {
                PanelControl.Size = new System.Drawing.Size(312, ClientSize.Height - 8);
                PanelControl.Location = new System.Drawing.Point(4, 4);

                PanelTemperature.Size = new System.Drawing.Size(0, 0);

                PanelGraphics.Size = new System.Drawing.Size(ClientSize.Width - PanelControl.Width - 12, ClientSize.Height - 8);
                PanelGraphics.Location = new System.Drawing.Point(PanelControl.Width + 8, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point((PanelControl.Width - 16), 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 24, ClientSize.Height - 24);
            }
            else
            {
                PanelControl.Size = new System.Drawing.Size(0, 0);
                PanelTemperature.Size = new System.Drawing.Size(0, 0);

                PanelGraphics.Size = new System.Drawing.Size(ClientSize.Width - 8, ClientSize.Height - 8);
                PanelGraphics.Location = new System.Drawing.Point(4, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point(9, 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 24, ClientSize.Height - 24);
            }
        }
        /// <summary>
        /// Same as CollapseMarkerControl_Click but flips the bottom strip's flag; it is reached
        /// from the temperature marker or from F10.
        /// </summary>
        private void CollapseMarkerTemperature_Click(object sender, System.EventArgs e)
        {
            IsPanelTemperatureVisible = !IsPanelTemperatureVisible;
            //=======================================================
            if (IsPanelControlVisible && IsPanelTemperatureVisible)
            {
                PanelControl.Size = new System.Drawing.Size(312, ClientSize.Height - 8);
                PanelControl.Location = new System.Drawing.Point(4, 4);

                PanelTemperature.Size = new System.Drawing.Size(ClientSize.Width - PanelControl.Width - 12, 200);
                PanelTemperature.Location = new System.Drawing.Point(PanelControl.Width + 8, ClientSize.Height - PanelTemperature.Height - 4);

                PanelGraphics.Size = new System.Drawing.Size(PanelTemperature.Width, PanelTemperature.Top - 8);
                PanelGraphics.Location = new System.Drawing.Point(PanelControl.Width + 8, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point((PanelControl.Width - 16), 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 25, (PanelTemperature.Top + 5));
            }
            else if (IsPanelControlVisible == false && IsPanelTemperatureVisible == true)
            {
                PanelControl.Size = new System.Drawing.Size(0, 0);

                PanelTemperature.Size = new System.Drawing.Size(ClientSize.Width - 8, 200);
                PanelTemperature.Location = new System.Drawing.Point(4, ClientSize.Height - PanelTemperature.Height - 4);

                PanelGraphics.Size = new System.Drawing.Size(PanelTemperature.Width, PanelTemperature.Top - 8);
                PanelGraphics.Location = new System.Drawing.Point(4, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point(9, 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 25, (PanelTemperature.Top + 5));
            }
            else if (IsPanelControlVisible == true && IsPanelTemperatureVisible == false)
            {
                PanelControl.Size = new System.Drawing.Size(312, ClientSize.Height - 8);
                PanelControl.Location = new System.Drawing.Point(4, 4);

                PanelTemperature.Size = new System.Drawing.Size(0, 0);

                PanelGraphics.Size = new System.Drawing.Size(ClientSize.Width - PanelControl.Width - 12, ClientSize.Height - 8);
                PanelGraphics.Location = new System.Drawing.Point(PanelControl.Width + 8, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point((PanelControl.Width - 16), 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 24, ClientSize.Height - 24);
            }
            else
            {
                PanelControl.Size = new System.Drawing.Size(0, 0);
                PanelTemperature.Size = new System.Drawing.Size(0, 0);

                PanelGraphics.Size = new System.Drawing.Size(ClientSize.Width - 8, ClientSize.Height - 8);
                PanelGraphics.Location = new System.Drawing.Point(4, 4);

                CollapseMarkerControl.Location = new System.Drawing.Point(9, 9);
                CollapseMarkerTemperature.Location = new System.Drawing.Point(ClientSize.Width - 24, ClientSize.Height - 24);
            }
        }
        /// <summary>
        /// KeyData includes modifier keys, so only plain F9 or F10 matches; Shift+F9, for example,
        /// does nothing here.
        /// </summary>
        private void EventManager_MainFormKeyCommand(object sender, KeyEventArgs e)
        {
            // PerformClick goes through the marker so that its arrow flips along with the flag.
            if (e.KeyData == Keys.F9)
                CollapseMarkerControl.PerformClick();
            //==================================
            if (e.KeyData == Keys.F10)
                CollapseMarkerTemperature.PerformClick();
        }
        // Horz marker for panel control===========================================
	private class CollapseMarkerH : Panel
        {
            /// <summary>
            /// Declares a new Click event that hides the inherited one. Only OnMouseClick with the
            /// left button and PerformClick raise it, and either path tolerates having no
            /// subscribers.
            /// </summary>
            public event System.EventHandler Click;

            /// <summary>
            /// True draws RightArrowPoints and false draws LeftArrowPoints; it flips after every
            /// raised Click.
            /// </summary>
            private bool IsRightArrow;
            private bool IsSelected;
            private Color ArrowColor;

            private Point[] RightArrowPoints;
            private Point[] LeftArrowPoints;
            /// <summary>The tooltip of the current hover, released when the mouse leaves.</summary>
            private ToolTip ToolTipCollapseMarkers;
            //=========================
            public CollapseMarkerH()
            {
                IsRightArrow = false;       //Display Left Arrow by default
                IsSelected = false;
                ArrowColor = SystemColors.ControlDark;

                Size = new System.Drawing.Size(15, 15);
                DoubleBuffered = true;    //Used to prevent WM_Paint flicker on highlighting

                // Triangle vertices inside the 15 by 15 client area, one pointing right and one
                // pointing left, both centred near y = 7.
                RightArrowPoints = new Point[] { new Point(6, 2), new Point(6, 12), new Point(11, 7) };
                LeftArrowPoints = new Point[] { new Point(4, 7), new Point(9, 2), new Point(9, 12) };
            }
            /// <summary>
            /// Mirrors a left-button click: it raises Click first, then flips the arrow and
            /// repaints at once.
            /// </summary>
            public void PerformClick()
            {
                if (Click != null)
                    Click(this, new System.EventArgs());

                IsRightArrow = !IsRightArrow;
                Refresh();
            }
            /// <summary>
            /// Hover state is shown with a light grey background and a one-pixel border, then the
            /// triangle for the current direction is filled.
            /// </summary>
            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                Graphics g = e.Graphics;

                if (IsSelected)
                {
                    BackColor = Color.FromArgb(220, 220, 220);
                    // The rectangle runs to Width - 1 and Height - 1 because the pen draws on the
                    // pixel past each coordinate, so this keeps the border inside the 15 by 15
                    // bounds.
                    g.DrawRectangle(System.Drawing.SystemPens.ControlDarkDark, 0, 0, Width - 1, Height - 1);
                }
                else
                    BackColor = Color.Transparent;

                if (IsRightArrow)
                    g.FillPolygon(SystemBrushes.ControlDarkDark, RightArrowPoints, FillMode.Alternate);
                else
                    g.FillPolygon(SystemBrushes.ControlDarkDark, LeftArrowPoints, FillMode.Alternate);
            }
            /// <summary>
            /// Marks the marker as hovered, repaints, and creates a new ToolTip for this hover,
            /// which OnMouseLeave disposes.
            /// </summary>
            protected override void OnMouseEnter(System.EventArgs e)
            {
                IsSelected = true;
                ArrowColor = SystemColors.ControlText;
                Refresh();
                //Tool Tips
                ToolTipCollapseMarkers = new ToolTip();
                ToolTipCollapseMarkers.SetToolTip(this, AppStrings.MainPanelCollapseMarkerMagneticTtText);
            }
            protected override void OnMouseLeave(System.EventArgs e)
            {
                // The null-conditional call covers a leave that comes before any enter has created
                // a tooltip.
                ToolTipCollapseMarkers?.Dispose();
                IsSelected = false;
                ArrowColor = SystemColors.ControlDark;
                Refresh();
            }
            protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
            {
                // Only the left button toggles; other buttons neither raise Click nor flip the
                // arrow.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (Click != null)
                        Click(this, new System.EventArgs());

                    IsRightArrow = !IsRightArrow;
                    Refresh();
                }
            }
        }//Class End
        // Vert marker for panel temperature======================================
        private class CollapseMarkerV : Panel
        {
            /// <summary>
            /// Same pattern as CollapseMarkerH.Click: it hides the inherited event and is raised
            /// only by a left-button click or by PerformClick.
            /// </summary>
            public event System.EventHandler Click;

            /// <summary>
            /// True draws UpArrowPoints and false draws DownArrowPoints; it flips after every
            /// raised Click.
            /// </summary>
            private bool IsUpArrow;
            private bool IsSelected;
            private Color ArrowColor;

            private Point[] UpArrowPoints;
            private Point[] DownArrowPoints;
            /// <summary>The tooltip of the current hover, released when the mouse leaves.</summary>
            private ToolTip ToolTipCollapseMarkers;
            //=========================
            public CollapseMarkerV()
            {
                IsUpArrow = false;          //Display Down Arrow by default
                IsSelected = false;
                ArrowColor = SystemColors.ControlDark;

                Size = new System.Drawing.Size(15, 15);
                DoubleBuffered = true;    //Used to prevent WM_Paint flicker on highlighting

                // Triangle vertices inside the 15 by 15 client area, one pointing up and one
                // pointing down, both centred near x = 7.
                UpArrowPoints = new Point[] { new Point(2, 9), new Point(13, 9), new Point(7, 3) };
                DownArrowPoints = new Point[] { new Point(3, 6), new Point(12, 6), new Point(7, 11) };
            }
            /// <summary>
            /// Raises Click, then flips the arrow and repaints, matching a left-button click.
            /// </summary>
            public void PerformClick()
            {
                if (Click != null)
                    Click(this, new System.EventArgs());

                IsUpArrow = !IsUpArrow;
                Refresh();
            }
            /// <summary>
            /// Draws the same way as CollapseMarkerH.OnPaint but with the up and down triangles.
            /// </summary>
            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                Graphics g = e.Graphics;

                if (IsSelected)
                {
                    BackColor = Color.FromArgb(220, 220, 220);
                    g.DrawRectangle(System.Drawing.SystemPens.ControlDarkDark, 0, 0, Width - 1, Height - 1);
                }
                else
                    BackColor = Color.Transparent;

                if (IsUpArrow)
                    g.FillPolygon(SystemBrushes.ControlDarkDark, UpArrowPoints, FillMode.Alternate);
                else
                    g.FillPolygon(SystemBrushes.ControlDarkDark, DownArrowPoints, FillMode.Alternate);
            }
            /// <summary>
            /// A new ToolTip is created on every enter and carries the temperature marker's own
            /// text; OnMouseLeave disposes it.
            /// </summary>
            protected override void OnMouseEnter(System.EventArgs e)
            {
                IsSelected = true;
                ArrowColor = SystemColors.ControlText;
                Refresh();
                //Tool Tips
                ToolTipCollapseMarkers = new ToolTip();
                ToolTipCollapseMarkers.SetToolTip(this, AppStrings.MainPanelCollapseMarkerTemperatureTtText);
            }
            protected override void OnMouseLeave(System.EventArgs e)
            {
                ToolTipCollapseMarkers?.Dispose();
                IsSelected = false;
                ArrowColor = SystemColors.ControlDark;
                Refresh();
            }
            /// <summary>
            /// The left button only; it raises Click before flipping the arrow, so the parent's
            /// flag and the arrow change together.
            /// </summary>
            protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (Click != null)
                        Click(this, new System.EventArgs());

                    IsUpArrow = !IsUpArrow;
                    Refresh();
                }
            }
        }//Class End



    }//Class End
}
