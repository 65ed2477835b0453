/*
 * Draws the two temperature channels, Ts and Ta, as lines over time inside a bordered plot box,
 * with scale numbers and a rotated axis label painted on the surrounding panel. Each data packet
 * replaces both arrays and the sample capacity and rescales the vertical axis to the data range
 * rounded outward. Measurement start and sampling changes clear the data, and visibility changes
 * hide channels. The panel's OnPaint draws the numbers while the plot box's Paint handler draws
 * the grid and lines; both read the same scale fields, and each handler calls Refresh after
 * changing them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace FENTEDOR
{

    public class PanelTemperature : Panel
    {
        //
        // Variables
        //
        // Flags
        private bool IsVisibleTs = true;
        private bool IsVisibleTa = true;

        //Data
        private int MaxDataLength = 1800;
        /// <summary>
        /// The initial scale matches the starting GridStringsV labels; the first data packet
        /// replaces both.
        /// </summary>
        private int MaxValueV = 45;
        private int MinValueV = 25;

        private double[] DataTs;
        private double[] DataTa;

        //String arrays
        private string[] GridStringsV = { "45", "40", "35", "30", "25" };

        // Objects
        private PictureBox pbGraphic;


        //
        // Constructor
        //
		public PanelTemperature()
		{
            // Components
            pbGraphic = new PictureBox();

            // PanelTemperature instance reference
            EventManager.PanelTemperature = this;

            // Components parameters            
            pbGraphic.BackColor = SystemColors.Window;
            pbGraphic.BorderStyle = BorderStyle.FixedSingle;
            pbGraphic.Paint += pbGraphic_Paint;

            // Own parameters
            this.BorderStyle = BorderStyle.FixedSingle;
            this.DoubleBuffered = true;

            // Handle events
            EventManager.SignalManagerMeasurementStart += EventManager_SignalManagerMeasurementStart;
            EventManager.SignalManagerMeasurementData += EventManager_SignalManagerMeasurementData;
            EventManager.PanelControlSamplingChanged += EventManager_PanelControlSamplingChanged;
            EventManager.PanelControlVisibilityChanged += EventManager_PanelControlVisibilityChanged;
            
            // Add components to the panel
            this.Controls.Add(pbGraphic);
        }

        //
        // Methods
        //
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            
            // Leaves a 74-pixel left margin for the numbers and rotated label, 18 pixels above and
            // below, and 25 on the right. Refresh also repaints the plot box, because it
            // invalidates child controls.
            pbGraphic.Bounds = new Rectangle(74, 18, this.ClientSize.Width - 99, this.ClientSize.Height - 36);
            
            this.Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            
            // Draw the grid numbers and labels
            DrawGridNumbsAndLabels(g);
        }

        private void pbGraphic_Paint(object sender, PaintEventArgs e)
        {
            PictureBox pb = sender as PictureBox;
            
            if(pb != null)
            {
                Graphics g = e.Graphics;

                // Draw the grid ticks
                DrawGridTicks(g);

                // Draw the data
                DrawData(g);
            }
        }

        private void DrawGridTicks(Graphics g)
        {
            Pen penNormal = new Pen(Color.Gray); 
            Pen penDash = new Pen(AppMainForm.ColorGrid); penDash.DashPattern = new float[] { 1.0f, 5.0f }; penDash.DashStyle = DashStyle.Custom;

            float DV, DP;
            
            // Drawing grid lines
            DV = (pbGraphic.ClientSize.Width - 1.0f) / 10.0f;
            for (int i = 1; i < 10; i++)
            {
                g.DrawLine(penDash, i * DV, 0.0f, i * DV, pbGraphic.ClientSize.Height - 1.0f);
            }

            DP = (pbGraphic.ClientSize.Height - 1.0f) / 4.0f;
            for (int i = 1; i < 4; i++)
            {
                g.DrawLine(penDash, 0.0f, i * DP, pbGraphic.ClientSize.Width - 1.0f, i * DP);
            }

            // Drawing upper and lower sub-ticks
            for (int i = 0; i < 11; i++)
            {
                g.DrawLine(penNormal, i * DV, 0.0f, i * DV, 5.0f);
                g.DrawLine(penNormal, i * DV, pbGraphic.ClientSize.Height - 6.0f, i * DV, pbGraphic.ClientSize.Height - 1.0f);
            }

            // Drawing left and right sub-ticks
            for(int i = 0; i < 5; i++)
            {
                g.DrawLine(penNormal, 0.0f, i * DP, 5.0f, i * DP);
                g.DrawLine(penNormal, pbGraphic.ClientSize.Width - 6.0f, i * DP, pbGraphic.ClientSize.Width - 1.0f, i * DP);
            }
            penNormal.Dispose();
            penDash.Dispose();
        }

        private void DrawGridNumbsAndLabels(Graphics g)
        {
            float y = 0.0f;
            float textHorOffset = 0.0f;
            float textVertOffset = 0.0f;
            
            float deltaTextHor = 0.0f;
            float deltaTextVert = 0.0f;

            // Rows match the plot box grid, shifted by its top plus one because these numbers are
            // drawn in panel coordinates. Each number is right-aligned against the box's left edge
            // by subtracting its measured width.
            deltaTextVert = (pbGraphic.ClientSize.Height - 1.0f) / 4.0f;

            // Drawing grid numbers
            for(int i = 0; i < 5; i++)
            {
                y = (i * deltaTextVert) + pbGraphic.Top + 1;
                textHorOffset = g.MeasureString(GridStringsV[i], this.Font).Width;

                textVertOffset = g.MeasureString(GridStringsV[i], this.Font).Height / 2;
                // The top number uses a fixed 4-pixel offset instead of half its height, so it
                // sits lower. The bottom number is raised by 1.35 times half its height.
                if (i == 0)
                    textVertOffset = 4;
                if (i == 4)
                    textVertOffset *= 1.35f;

                g.DrawString(GridStringsV[i], this.Font, SystemBrushes.ControlText, pbGraphic.Left - textHorOffset, y - textVertOffset);
            }

            // Drawing the label
            string text = AppStrings.PanelTemperatureYaxisText;
            float verticalOffset = pbGraphic.Top + pbGraphic.Height / 2.0f + g.MeasureString(text, this.Font).Width / 2.0f - 2;
            // With the default prepend order, the translation applies before the rotation, so the
            // text origin maps to x 8, y verticalOffset. The text then reads upward, centered on
            // the plot box's height.
            g.RotateTransform(-90);
            g.TranslateTransform(-verticalOffset, 8);
            g.DrawString(text, this.Font, SystemBrushes.ControlText, 0, 0);
            g.ResetTransform();
        }
        
        private void DrawData(Graphics g)
        {
            //
            // Data
            //
            
            // Transformation parameters
            float i  = 0.0f;
            float j  = 0.0f;
            float dx = 0.0f;
            float sw = 1.0f;
            float sh = pbGraphic.ClientSize.Height - 1.0f;
            float dy = MaxValueV - MinValueV;

            // Ts channel
            if(IsVisibleTs && DataTs != null)
            {
                // The x spacing assumes a full buffer, so the sample at MaxDataLength minus 1
                // lands on the right edge and a shorter array fills only the left part.
                dx = (pbGraphic.ClientSize.Width - 1.0f) / (MaxDataLength - 1.0f);

                PointF[] Yxs = new PointF[DataTs.Length];

                for(int index = 0; index < Yxs.Length; index++)
                {
                    i = dx * index;
                    // Maps MaxValueV to the top and MinValueV to the bottom. With 45 and 25 and a
                    // client height of 401, a reading of 30 gives 400 times 15 / 20 = 300.
                    j = sh * (this.MaxValueV - (float)DataTs[index]) / dy;

                    Yxs[index] = new PointF(i, j);
                }

                // A single sample is drawn as a one-pixel ellipse because DrawLines needs at least
                // two points.
                if (Yxs.Length == 1)
                    using (Pen pen = new Pen(AppMainForm.ColorTs, sw)) g.DrawEllipse(pen, Yxs[0].X, Yxs[0].Y, sw, sw);
                else
                    using (Pen pen = new Pen(AppMainForm.ColorTs, sw)) g.DrawLines(pen, Yxs);
            }
  
            // Ta channel
            if (IsVisibleTa && DataTa != null)
            {
                dx = (pbGraphic.ClientSize.Width - 1.0f) / (MaxDataLength - 1.0f);

                PointF[] Ys = new PointF[DataTa.Length];

                for (int index = 0; index < Ys.Length; index++)
                {
                    i = dx * index;
                    j = sh * (this.MaxValueV - (float)DataTa[index]) / dy;

                    Ys[index] = new PointF(i, j);
                }

                if (Ys.Length == 1)
                    using (Pen pen = new Pen(AppMainForm.ColorTa, sw)) g.DrawEllipse(pen, Ys[0].X, Ys[0].Y, sw, sw);
                else
                    using (Pen pen = new Pen(AppMainForm.ColorTa, sw)) g.DrawLines(pen, Ys);
            }
  		}

        //
        // Events
        //
        private void EventManager_SignalManagerMeasurementStart(object sender, EventArgs e)
        {
            // Clears the lines but keeps the last grid numbers and scale until the next packet.
            DataTs = null;
            DataTa = null;
            
            this.Refresh();

            return;
        }

        private void EventManager_SignalManagerMeasurementData(object sender, MeasurementDataEventArgs e)
        {
            if(e.Packet == null)
            {
                return;
            }

            // Disassembly new packet
            this.MaxDataLength = e.Packet.MaxLength;
            this.DataTs = e.Packet.DataTs;
            this.DataTa = e.Packet.DataTa;

            // Calculate Min/Max
            double minTs = this.Min(DataTs);
            double maxTs = this.Max(DataTs);
            double minTa = this.Min(DataTa);
            double maxTa = this.Max(DataTa);
             
            // Calculate temperature grid numbers
            int min = (int)Math.Floor(Math.Min(minTs, minTa)) - 1;
            int max = (int)Math.Ceiling(Math.Max(maxTs, maxTa)) + 1;
            // max minus min is at least 2, so deltaV is at least 1 and the span dy used in
            // DrawData is never zero after a packet; the top of the scale may exceed max.
            int deltaV = (int)Math.Ceiling((max - min) / 4.0);

            for (int i = 0; i < 5; i++)
            {
                GridStringsV[i] = string.Format(@"{0,3:#0}", min + (4 - i) * deltaV);
            }

            MinValueV = min;
            MaxValueV = min + 4 * deltaV;
            
            // Redraw panel data
            this.Refresh();
        }

        private void EventManager_PanelControlSamplingChanged(object sender, SamplingChangedEventArgs e)
        {
            // Index 0 or 1 gives 2000 points and any higher index gives 1800; the old data is
            // dropped and the plot redraws empty.
            this.MaxDataLength = (e.Index > 1 ? 1800 : 2000);

            this.DataTs = null;
            this.DataTa = null;

            this.Refresh();
        }

        private void EventManager_PanelControlVisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            this.IsVisibleTs = e.IsVisibleTs;
            this.IsVisibleTa = e.IsVisibleTa;

            this.Refresh();

            return;
        }

        #region Matrix methods
        /// <summary>
        /// Linear scans. An empty array returns the double.MaxValue or double.MinValue start value,
        /// and NaN elements never replace it because every comparison with NaN is false.
        /// </summary>
        public double Min(double[] Vector)
        {
            double min = double.MaxValue;
            foreach (double elem in Vector)
                if (elem < min)
                    min = elem;
            return min;
        }
        public double Max(double[] Vector)
        {
            double max = double.MinValue;
            foreach (double elem in Vector)
                if (elem > max)
                    max = elem;
            return max;
        }
        #endregion
	}
}
