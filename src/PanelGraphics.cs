/*
 * Draws up to four signal channels (X, Y, Z and B) as traces inside a child PictureBox, and paints
 * the grid numbers and axis captions on the surrounding panel. The constructor registers the panel
 * with EventManager and subscribes it to measurement, file-open, sampling, magnitude and
 * visibility events. Each handler updates shared fields (channel arrays, scale values, label sets,
 * captions) and then calls Refresh. OnPaint draws the labels around the box, while pbGraphic_Paint
 * draws the grid and traces inside it, and both read those same fields. Incoming samples have
 * their mean removed so each trace is centered on the middle grid line.
 */
using System;
using System.Drawing.Drawing2D;

namespace FENTEDOR
{
	//-------------------------------------------------
	//  Class PanelGraphics.
	//-------------------------------------------------
	public class PanelGraphics : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Per-channel visibility flags replaced together by the visibility handler; DrawData skips
		/// a channel whose flag is false, so B starts hidden until that handler enables it.
		/// </summary>
		private bool IsVisibleX       = true;
		private bool IsVisibleY       = true;
		private bool IsVisibleZ       = true;
		private bool IsVisibleB       = false;
		/// <summary>
		/// Index into GridStringssH and TextsH that is reapplied at each measurement start; its
		/// initial value 3 matches the label set and caption chosen in the constructor.
		/// </summary>
		private int  SamplingIndex    = 3;
		/// <summary>
		/// Sample count that spans the full plot width: sample MaxDataLength-1 lands on the right
		/// edge, so the value must be at least 2 for a finite horizontal step.
		/// </summary>
		private int  MaxDataLength    = 1800;
		/// <summary>
		/// Full-scale vertical value: a sample equal to MaxValueV plots on the top edge, -MaxValueV
		/// on the bottom edge and zero on the middle line.
		/// </summary>
		private double MaxValueV;
		/// <summary>
		/// Mean-removed copies of the channel samples; null means the channel draws nothing.
		/// </summary>
		private double[] DataX        = null;
		private double[] DataY        = null;
		private double[] DataZ        = null;
		private double[] DataB        = null;
		/// <summary>
		/// Selectable full-scale values; the magnitude handler uses one index into both this array
		/// and GridStringssV, so the scale and its labels stay paired.
		/// </summary>
		private double[] MaxValuesV;
		private string TextH;
        private string[] TextsH;
		private string[] GridStringsH;
		private string[] GridStringsV;
        /// <summary>
        /// One label set per sampling or magnitude index, each with 11 entries for the 11 grid
        /// positions from left to right or from top to bottom.
        /// </summary>
        private string[][] GridStringssH;
        private string[][] GridStringssV;
		private System.Windows.Forms.PictureBox pbGraphic = new System.Windows.Forms.PictureBox();
	
		public PanelGraphics()
		{
			//...Declare this class as a listener.
			EventManager.PanelGraphics = this;

            //...Scales for vertical axis.
            MaxValuesV   = new double[] {1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0, 2000.0, 5000.0, 10000.0, 20000.0, 50000.0, 100000.0};
            // Index 3 gives 10.0, which pairs with the "10" to "-10" labels picked below.
            MaxValueV    = MaxValuesV[3];

            //...Strings for horizontal axis.
            GridStringssH = new string[][]{ new string[]{"0", "20", "40", "60", "80", "100", "120", "140", "160", "180", "200"}, 
		                                    new string[]{"0", "40", "80", "120", "160", "200", "240", "280", "320", "360", "400"}, 
		                                    new string[]{"0.0", "1.5", "3.0", "4.5", "6.0", "7.5", "9.0", "10.5", "12.0", "13.5", "15.0"}, 
		                                    new string[]{"0", "3", "6", "9", "12", "15", "18", "21", "24", "27", "30"}, 
		                                    new string[]{"0", "6", "12", "18", "24", "30", "36", "42", "48", "54", "60"}, 
		                                    new string[]{"0", "15", "30", "45", "60", "75", "90", "105", "120", "135", "150"},                                           
		                                    new string[]{"0.0", "0.5", "1.0", "1.5", "2.0", "2.5", "3.0", "3.5", "4.0", "4.5", "5.0"}, 
                                            new string[]{"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10"},
                                            new string[]{"0", "1.5", "3.0", "4.5", "6.0", "7.5", "9.0", "10.5", "12.0", "13.5", "15.0"},
                                            new string[]{"0", "3", "6", "9", "12", "15", "18", "21", "24", "27", "30"}
                                            };
            // Index 3 matches the initial SamplingIndex, so the first measurement start leaves the
            // labels unchanged.
            GridStringsH  = GridStringssH[3];;

            //...Strings for vertical axis.
            GridStringssV = new string[][]{ new string[]{"1.0",     "0.8",     "0.6",     "0.4",     "0.2",  "0.0", "-0.2",    "-0.4",    "-0.6",    "-0.8",    "-1.0"}, 
		                                    new string[]{"2.0",     "1.6",     "1.2",     "0.8",     "0.4",  "0.0", "-0.4",    "-0.8",    "-1.2",    "-1.6",    "-2.0"}, 
		                                    new string[]{"5",        "4",        "3",        "2",        "1",   "0",   "-1",       "-2",       "-3",       "-4",       "-5"}, 
		                                    new string[]{"10",       "8",       "6",       "4",       "2",   "0",   "-2",      "-4",      "-6",      "-8",     "-10"}, 
		                                    new string[]{"20",       "16",       "12",       "8",       "4",   "0",   "-4",      "-8",      "-12",     "-16",     "-20"},
		                                    new string[]{"50",       "40",       "30",       "20",       "10",   "0",   "-10",     "-20",     "-30",     "-40",     "-50"},
		                                    new string[]{"100",       "80",       "60",       "40",       "20",   "0",   "-20",     "-40",     "-60",     "-80",     "-100"},
		                                    new string[]{"200",       "160",       "120",       "80",       "40",  "0",   "-40",     "-80",     "-120",     "-160",     "-200"},
		                                    new string[]{"500",       "400",       "300",       "200",       "100", "0", "-100",    "-200",    "-300",    "-400",    "-500"},
		                                    new string[]{"1000",       "800",       "600",       "400",       "200", "0", "-200",    "-400",    "-600",    "-800",    "-1000"},
		                                    new string[]{"2000",       "1600",       "1200",       "800",       "400", "0", "-400",    "-800",    "-1200",    "-1600",    "-2000"},
		                                    new string[]{"5000",       "4000",       "3000",       "2000",       "1000", "0", "-1000",    "-2000",    "-3000",    "-4000",    "-5000"},
		                                    new string[]{"10000",      "8000",      "6000",      "4000",      "2000", "0", "-2000",   "-4000",   "-6000",   "-8000",   "-10000"},
		                                    new string[]{"20000",      "16000",      "12000",      "8000",      "4000", "0", "-4000",   "-8000",   "-12000",   "-16000",   "-20000"},
		                                    new string[]{"50000",      "40000",      "30000",      "20000",      "10000", "0", "-10000",   "-20000",   "-30000",   "-40000",   "-50000"},
		                                    new string[]{"100000",     "80000",     "60000",     "40000",     "20000", "0", "-20000",  "-40000",  "-60000",  "-80000",  "-100000"}
		                                };
            GridStringsV  = GridStringssV[3];

            //...Strings for horizontal axis
            TextsH = AppStrings.PanelGraphicsXaxisText;
            // TextsH is indexed by the same sampling index as GridStringssH, so it needs an entry
            // for every index those handlers receive.
            TextH = TextsH[3];

			//...pbGraphic.
			pbGraphic.BackColor   = System.Drawing.SystemColors.Window;
            pbGraphic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// The box's own Paint draws the grid and traces, while the panel's OnPaint draws only
			// the text around it.
			pbGraphic.Paint      += new System.Windows.Forms.PaintEventHandler(pbGraphic_Paint);
			
			//...PanelGraphics.
			BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// Double buffering limits flicker on the panel, which every handler repaints through
			// Refresh.
			DoubleBuffered = true;

			//...Subscriptions.
			EventManager.SignalManagerMeasurementStart += new System.EventHandler(EventManager_SignalManagerMeasurementStart);
			EventManager.SignalManagerMeasurementData  += new MeasurementDataEventHandler(EventManager_SignalManagerMeasurementData);
			EventManager.SignalManagerFileOpen         += new FileOpenEventHandler(EventManager_SignalManagerFileOpen);
			EventManager.PanelControlSamplingChanged   += new SamplingChangedEventHandler(EventManager_PanelControlSamplingChanged);
			EventManager.PanelControlMagnitudeChanged  += new MagnitudeChangedEventHandler(EventManager_PanelControlMagnitudeChanged);
			EventManager.PanelControlVisibilityChanged += new VisibilityChangedEventHandler(EventManager_PanelControlVisibilityChanged);

		    // The box is added after its handlers and properties are set, so its first paint
		    // already has them.
		    Controls.Add(pbGraphic);
		}
		//---------------------------------------------

		//---------------------------------------------
		//  OnResize, OnPaint.
		//---------------------------------------------
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			
			// Insets the plot 74 px from the left and 18 px from the top, leaving 25 px on the
			// right and 40 px below for labels; a 600x400 client area gives a box at (74,18) of
			// size 501x342.
			pbGraphic.Bounds = new System.Drawing.Rectangle(74, 18, ClientSize.Width - 99, ClientSize.Height - 58);
			// Refresh repaints the panel and its child, because label positions follow the box's
			// new bounds.
			Refresh();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
            System.Drawing.Graphics g = e.Graphics;

            // Only text is drawn here; the grid and traces inside the box come from
            // pbGraphic_Paint.
            DrawGridNumbsAndLabels(g);
   		}
		//---------------------------------------------

		//---------------------------------------------
		//  pbGraphic_Paint.
		//---------------------------------------------
		private void pbGraphic_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Windows.Forms.PictureBox pb = sender as System.Windows.Forms.PictureBox;
			
			if (pb != null)
			{
				System.Drawing.Graphics g = e.Graphics;
				
				DrawGridTicks(g);
				DrawData(g);
			}
		}
		//---------------------------------------------

		//---------------------------------------------
		//  Drawing methods.
		//---------------------------------------------
		private void DrawGridTicks(System.Drawing.Graphics g)
		{
            // Pens are created on every paint and disposed at the end of the method.
            System.Drawing.Pen penGridTick = new System.Drawing.Pen(System.Drawing.Color.Gray);
			System.Drawing.Pen penGridLineH   = new System.Drawing.Pen(AppMainForm.ColorGrid);
			penGridLineH.DashPattern          = new float[] {1, 5};
            penGridLineH.DashStyle            = DashStyle.Custom;
			float cw, ch;
			int i;

			cw = (pbGraphic.ClientSize.Width- 1) / 10f;
			ch = (pbGraphic.ClientSize.Height- 1) / 10f;

			// Only the nine interior dotted lines are drawn, since the box border already marks
			// the outer edges.
			for (i = 1; i < 10; i++)
			{
				g.DrawLine(penGridLineH, i * cw, 0, i * cw, pbGraphic.ClientSize.Height - 1);
				g.DrawLine(penGridLineH, 0, i * ch, pbGraphic.ClientSize.Width - 1, i * ch);
			}

			// Short ticks, 5 px long, are drawn inward from all four edges at all 11 positions,
			// including the corners.
			for (i = 0; i < 11; i++)
			{
				g.DrawLine(penGridTick, i * cw, 0, i * cw, 5);
				g.DrawLine(penGridTick, i * cw, pbGraphic.ClientSize.Height - 6, i * cw, pbGraphic.ClientSize.Height - 1);
				
				g.DrawLine(penGridTick, 0, i * ch, 5, i * ch);
				g.DrawLine(penGridTick, pbGraphic.ClientSize.Width - 6, i * ch, pbGraphic.ClientSize.Width - 1, i * ch);
			}
			penGridTick.Dispose();
			penGridLineH.Dispose();
		}

		private void DrawGridNumbsAndLabels(System.Drawing.Graphics g)
		{
			float x = 0, y = 0, sw = 0, sh = 0, cw = 0, ch = 0;
			int i;

			//...Texts for horizontal axis.
			cw  = (pbGraphic.ClientSize.Width - 1) / 10f;

			for (i = 0; i < 11; i++)
			{
				// Panel coordinates are the box's grid position offset by pbGraphic.Left;
				// subtracting half the string width centers each number under its grid line.
				x   = i * cw + pbGraphic.Left + 2;
				sw= g.MeasureString(GridStringsH[i], this.Font).Width / 2;
				g.DrawString(GridStringsH[i], this.Font, System.Drawing.SystemBrushes.ControlText, x - sw, pbGraphic.Bottom + 1);
			}

			// The caption is centered on the box's full width, 20 px below its bottom edge.
			x= pbGraphic.Left + pbGraphic.Width / 2f - g.MeasureString(TextH, this.Font).Width / 2;
			g.DrawString(TextH, this.Font, System.Drawing.SystemBrushes.ControlText, x, pbGraphic.Bottom + 20);

			//...Texts for vertical axis.
			ch = (pbGraphic.ClientSize.Height - 1) / 10f;
			
			for (i = 0; i < 11; i++)
			{
				y   = i * ch + pbGraphic.Top + 1;
				// Subtracting the full width right-aligns each number against the box's left edge.
				sw = g.MeasureString(GridStringsV[i], this.Font).Width;
				sh= g.MeasureString(GridStringsV[i], this.Font).Height / 2;
				// The top number sits only 4 px above its line and the bottom one is raised by
				// 1.35 half-heights, so the end numbers are pulled toward the box instead of
				// centered on their lines.
				if (i == 0)
				{
					sh = 4;
				}
				else if (i == 10)
				{
					sh *= 1.35f;
				}
				g.DrawString(GridStringsV[i], this.Font, System.Drawing.SystemBrushes.ControlText, pbGraphic.Left - sw, y - sh);
			}

			string s = AppStrings.PanelGraphicsYaxisText;
			// xT is the vertical middle of the box plus half the caption width, less 2 px, so the
			// rotated caption ends up centered on the box.
			float xT = pbGraphic.Top + pbGraphic.Height / 2f + g.MeasureString(s, this.Font).Width/2 - 2;
			// After rotating -90 degrees and translating by (-xT, 8), local (0,0) maps to panel
			// (8, xT), and the text runs upward from that point.
			g.RotateTransform(-90);
			g.TranslateTransform(-xT, 8);
			g.DrawString(s, this.Font, System.Drawing.SystemBrushes.ControlText, 0, 0);
			// Resetting the transform keeps the rotation out of any later drawing on the same
			// Graphics.
			g.ResetTransform();
		}

		private void DrawData(System.Drawing.Graphics g)
		{
			float x = 0;
			float y = 0;
			float Jx = 0;
			float Jy = 0;
			float Jo = 0;
			// s is both the pen width and the dot size used for a channel with a single sample.
			float s = 1f;

			if (IsVisibleX  &&  DataX != null)
            {
				//...Prepare for drawing.
				Jx = (float)(pbGraphic.ClientSize.Width - 1) / (float)(MaxDataLength - 1);
				// Jx spreads MaxDataLength samples across the box, and Jy with Jo flips the y axis
				// around the middle line; with height-1 = 340 and MaxValueV = 10, Jy = -17 and Jo
				// = 170, so a sample of 5 lands at y = 85, a quarter of the way down.
				Jy = -0.5f * (pbGraphic.ClientSize.Height - 1) / (float)MaxValueV;
				Jo = 0.5f * (pbGraphic.ClientSize.Height - 1);

				//...Compute points.
				System.Drawing.PointF[] Points = new System.Drawing.PointF[DataX.Length];
				for (int i = 0; i < Points.Length; i++)
				{
					x = Jx * i;
					y = Jy * (float)DataX[i] + Jo;
					Points[i] = new System.Drawing.PointF(x, y);
				}
				
				//...Draw.
				if (Points.Length == 1)
				{
					// DrawLines needs at least two points, so a lone sample is drawn as a tiny
					// ellipse instead.
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorX, s)) g.DrawEllipse(pen, Points[0].X, Points[0].Y, s, s);
				}
				else
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorX, s)) g.DrawLines(pen, Points);
				}
			}

			// Y, Z and B repeat the X mapping exactly and differ only in their data array and
			// color.
			if (IsVisibleY  &&  DataY != null)
			{
				//...Prepare for drawing.
				Jx = (float)(pbGraphic.ClientSize.Width - 1) / (float)(MaxDataLength - 1);
				Jy = -0.5f * (pbGraphic.ClientSize.Height - 1) / (float)MaxValueV;
				Jo = 0.5f * (pbGraphic.ClientSize.Height - 1);

				//...Compute points.
				System.Drawing.PointF[] Points = new System.Drawing.PointF[DataY.Length];
				for (int i = 0; i < Points.Length; i++)
				{
					x = Jx * i;
					y = Jy * (float)DataY[i] + Jo;
					Points[i] = new System.Drawing.PointF(x, y);
				}
				
				//...Draw.
				if (Points.Length == 1)
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorY, s)) g.DrawEllipse(pen, Points[0].X, Points[0].Y, s, s);
				}
				else
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorY, s)) g.DrawLines(pen, Points);
				}
			}
			
			if (IsVisibleZ  &&  DataZ != null)
			{
				//...Prepare for drawing.
				Jx = (float)(pbGraphic.ClientSize.Width - 1) / (float)(MaxDataLength - 1);
				Jy = -0.5f * (pbGraphic.ClientSize.Height - 1) / (float)MaxValueV;
				Jo = 0.5f * (pbGraphic.ClientSize.Height - 1);

				//...Compute points.
				System.Drawing.PointF[] Points = new System.Drawing.PointF[DataZ.Length];
				for (int i = 0; i < Points.Length; i++)
				{
					x = Jx * i;
					y = Jy * (float)DataZ[i] + Jo;
					Points[i] = new System.Drawing.PointF(x, y);
				}
				
				//...Draw.
				if (Points.Length == 1)
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorZ, s)) g.DrawEllipse(pen, Points[0].X, Points[0].Y, s, s);
				}
				else
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorZ, s)) g.DrawLines(pen, Points);
				}
			}
			
			if (IsVisibleB  &&  DataB != null)
			{
				//...Prepare for drawing.
				Jx = (float)(pbGraphic.ClientSize.Width - 1) / (float)(MaxDataLength - 1);
				Jy = -0.5f * (pbGraphic.ClientSize.Height - 1) / (float)MaxValueV;
				Jo = 0.5f * (pbGraphic.ClientSize.Height - 1);

				//...Compute points.
				System.Drawing.PointF[] Points = new System.Drawing.PointF[DataB.Length];
				for (int i = 0; i < Points.Length; i++)
				{
					x = Jx * i;
					y = Jy * (float)DataB[i] + Jo;
					Points[i] = new System.Drawing.PointF(x, y);
				}
				
				//...Draw.
				if (Points.Length == 1)
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorB, s)) g.DrawEllipse(pen, Points[0].X, Points[0].Y, s, s);
				}
				else
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(AppMainForm.ColorB, s)) g.DrawLines(pen, Points);
				}
			}
		}
		//---------------------------------------------

		//---------------------------------------------
		//  Event handlers.
		//---------------------------------------------
		private void EventManager_SignalManagerMeasurementStart(object sender, System.EventArgs e)
		{
			//...Reset scale and data.
			GridStringsH  = GridStringssH[SamplingIndex];
			// The caption follows the same SamplingIndex, which restores the labels a file open
			// may have replaced.
			TextH         = TextsH[SamplingIndex];

			// Clearing the arrays removes the old traces until the first packet arrives.
			DataX = null;
			DataY = null;
			DataZ = null;
			DataB = null;
			
			Refresh();
		}

		private void EventManager_SignalManagerMeasurementData(object sender, MeasurementDataEventArgs e)
		{
			// A packet with no content changes nothing and triggers no repaint.
			if (e.Packet == null)
			{
				return;
			}
			
			// Horizontal spacing follows the packet's declared full length, so a partly filled
			// packet draws from the left edge and leaves the rest of the width empty.
			MaxDataLength = e.Packet.MaxLength;

			double[] vx = e.Packet.DataX;
			double[] vy = e.Packet.DataY;
			double[] vz = e.Packet.DataZ;
			double[] vb = e.Packet.DataB;
			// Each channel is centered on its own mean; for example, X samples {1, 2, 3} have mean
			// 2 and are stored as {-1, 0, 1}.
			double mx = Mean(vx);
			double my = Mean(vy);
			double mz = Mean(vz);
			double mb = Mean(vb);

			// All four arrays take their length from DataX, and the loop below runs over vx, so
			// the Y, Z and B samples must be at least that long.
			DataX = new double[e.Packet.DataX.Length];
			DataY = new double[e.Packet.DataX.Length];
			DataZ = new double[e.Packet.DataX.Length];
			DataB = new double[e.Packet.DataX.Length];

			for (int i = 0; i < vx.Length; i++)
			{
				DataX[i] = (vx[i] - mx);
				DataY[i] = (vy[i] - my);
				DataZ[i] = (vz[i] - mz);
				DataB[i] = (vb[i] - mb);
			}
			
			Refresh();
		}

		private void EventManager_SignalManagerFileOpen(object sender, FileOpenEventArgs e)
		{
			// Label set 7 (0 to 10) and the time caption are shown, while the data arrays and
			// MaxDataLength are left unchanged.
			GridStringsH  = GridStringssH[7];
			TextH       = AppStrings.PanelGraphicsTimeText;

			Refresh();
		}

		private void EventManager_PanelControlSamplingChanged(object sender, SamplingChangedEventArgs e)
		{
			// The stored index is reapplied at the next measurement start.
			SamplingIndex = e.Index;
			// Indices 0 and 1 use 2000 samples across the width; every higher index uses 1800.
			MaxDataLength = e.Index > 1 ? 1800 : 2000;
			GridStringsH  = GridStringssH[e.Index];
			TextH       = TextsH[e.Index];
			// Old samples are dropped because they were spaced for the previous sample count.
			DataX = null;
			DataY = null;
			DataZ = null;
			DataB = null;
			
			Refresh();
		}

		private void EventManager_PanelControlMagnitudeChanged(object sender, MagnitudeChangedEventArgs e)
		{
			// The same index selects both the full-scale value and its labels, so it must lie in
			// 0..15, the shared range of both arrays.
			MaxValueV     = MaxValuesV[e.Index];
			GridStringsV  = GridStringssV[e.Index];
			
			Refresh();
		}

		private void EventManager_PanelControlVisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{
			// All four flags are replaced together, and the change takes effect on the next paint.
			IsVisibleX = e.IsVisibleX;
			IsVisibleY = e.IsVisibleY;
			IsVisibleZ = e.IsVisibleZ;
			IsVisibleB = e.IsVisibleB;
			
			Refresh();
		} 
		//-----------------

		//-----------------
		//  Utilities.
		//-----------------
		private double Mean(double[] Vector)
		{
			// Sums the elements and divides by the count; an empty array gives 0/0, which is NaN.
			double mean = 0;
			for (int i = 0; i < Vector.Length; i++)
			{
				mean += Vector[i];
			}
			return mean / Vector.Length;
		}
		//-----------------
	}
}
