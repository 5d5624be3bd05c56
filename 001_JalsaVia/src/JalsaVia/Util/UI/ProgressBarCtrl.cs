using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalsaVia.Util.UI
{
    /// <summary>
    /// Owner-drawn bar with two modes. Percent mode shows a fill and "n %". Indicate mode shows a
    /// block moving back and forth and a call counter. Drawing goes to an off-screen bitmap that is
    /// then copied to the screen.
    /// </summary>
    public class ProgressBarCtrl : System.Windows.Forms.Control
    {
        // Constants
        private const int LINE_WIDTH = 1;
        /// <summary>
        /// The block has POS_STEPS + 1 positions (0..10), matching the width being split into
        /// POS_STEPS + 1 slots when painting.
        /// </summary>
        private const int POS_STEPS = 10;

        // Fields
        private int     m_pos;
        private bool    m_posInc;
        private int     m_indicateCount;
        private bool    m_percentMode;
        private int     m_percent;

        // Double buffered bitmap
        private System.Drawing.Bitmap m_bufferBitmap ;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        // Constructor
        public ProgressBarCtrl()
        {
			// 
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

            // Set initial values
            m_pos = 0;
            m_posInc = true;
            m_percentMode = true;
            m_percent = 0;
            m_bufferBitmap = null;
        }


        // Property
        public bool PercentMode
        {
            get
            {
                return m_percentMode;
            }
            set
            {
                // Changed?
                if (m_percentMode != value)
                {
                    // Something became changed, set new value
                    m_indicateCount = 0;
                    // Switching modes restarts the counter and the percent.
                    m_percent = 0;
                    m_percentMode = value;

                    // Redraw
                    Invalidate();
                }
            }
        }


        // Property
        public int Percent
        {
            get
            {
                return m_percent;
            }
            set
            {
                // Set indicate position and count to initial values
                m_pos = 0;
                // Setting Percent always moves the block back to the left and clears the counter.
                // Values outside 0..100 are ignored, but they still switch to percent mode and
                // redraw.
                m_indicateCount = 0;

                // Must decide if percent mode or value changed?
                if ((!m_percentMode) || (m_percent != value))
                {
                    // Set percent mode
                    m_percentMode = true;

                    // Within valid value range?
                    if ((value >= 0) && (value <= 100))
                    {
                        // Set new value
                        m_percent = value;
                    }

                    // Redraw
                    Invalidate();
                }
            }
        }

        // Indicates progress without specifying percent
        public void IndicateProgress()
        {
            // Select indicate progress mode
            m_percentMode = false;

            // Update indicate counter
            m_indicateCount++;

            // Travel back and forth in charges
            if (m_posInc)
            {
                // The block bounces without repeating the ends: 0,1,…,10,9,…,0,1,… Going past an
                // end jumps straight to its neighbour.
                if (m_pos < POS_STEPS)
                {
                    m_pos++;
                }
                else
                {
                    m_pos = POS_STEPS - 1;
                    m_posInc = false;
                }
            }
            else
            {
                if (m_pos > 0)
                {
                    m_pos--;
                }
                else
                {
                    m_pos = 1;
                    m_posInc = true;
                }
            }

            // Redraw
            Invalidate();
        }


        /// <summary>
        /// Left empty on purpose. OnPaint covers the whole client area, so erasing first would only
        /// cause flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Supressing the paint event, for smooth updating without flicker
        }


        /// <summary>
        /// Border, fill and text are drawn into the bitmap, then copied in one DrawImage. Base
        /// OnPaint runs last, so Paint subscribers draw on top. The percent fill is the inner width
        /// × percent / 100, so 50% of 198 px is 99 px.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Get screen scaling factors
            int scalingFactorX = Convert.ToInt32(pe.Graphics.DpiX / 96.0);
            // The border thickness is a whole number of pixels: 96 DPI gives 1, 120 DPI gives 1,
            // and 144 DPI (1.5) gives 2.
            int scalingFactorY = Convert.ToInt32(pe.Graphics.DpiY / 96.0);

            // Create a bitmap to draw in (for double buffering)
            if ((m_bufferBitmap == null) || (m_bufferBitmap.Size != ClientSize))
            {
                // The bitmap is made again whenever the control's size has changed since the last
                // paint.
                if (m_bufferBitmap != null)
                {
                    m_bufferBitmap.Dispose();
                }
                m_bufferBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
            }
            Graphics bufferGraphics = Graphics.FromImage(m_bufferBitmap);

            // Enabled?
            if (Enabled)
            {
                // Initial cleared with dark border
                bufferGraphics.Clear(SystemColors.ControlDarkDark);

                // Fill with interior color
                bufferGraphics.FillRectangle(SystemBrushes.ControlLightLight,
                                             scalingFactorX * LINE_WIDTH,
                                             scalingFactorY * LINE_WIDTH,
                                             ClientSize.Width - 2 * scalingFactorX * LINE_WIDTH,
                                             ClientSize.Height - 2 * scalingFactorY * LINE_WIDTH);

                // Percent mode?
                if (m_percentMode)
                {
                    // Must progress filled be drawn?
                    if (m_percent > 0)
                    {
                        // Draw progress filled percentage
                        bufferGraphics.FillRectangle(SystemBrushes.GradientActiveCaption,
                                                     scalingFactorX * LINE_WIDTH,
                                                     scalingFactorY * LINE_WIDTH,
                                                     Convert.ToInt32((ClientSize.Width - 2 * scalingFactorX * LINE_WIDTH) / 100.0F * m_percent),
                                                     ClientSize.Height - 2 * scalingFactorY * LINE_WIDTH);
                    }

                    ////// Display percent message
                    string percentMessage = string.Format("{0} %", m_percent);

                    // Measure string
                    SizeF percentMessageSize = bufferGraphics.MeasureString(percentMessage, this.Font);

                    // Draw string centered
                    bufferGraphics.DrawString(percentMessage, this.Font, SystemBrushes.ControlText,
                                              ClientSize.Width / 2 - percentMessageSize.Width / 2.0F,
                                              ClientSize.Height / 2 - percentMessageSize.Height / 2.0F);
                }
                else
                {
                    // Locally calculated positions
                    int clientWidth = ClientSize.Width - 2 * scalingFactorX * LINE_WIDTH;
                    // The inner width is split into 11 slots. The leftover goes to the block's
                    // width so the block at position 10 reaches the right border. With 200 px the
                    // slot is 18 and the block 20. Because of rounding the leftover can be
                    // negative: 207 px gives a slot of 19 and a block of 17.
                    int progressStep = Convert.ToInt32(clientWidth / (POS_STEPS + 1.0F));
                    int progressStepCorr = clientWidth - progressStep * (POS_STEPS + 1);
                    
                    // Draw progress filled percentage
                    bufferGraphics.FillRectangle(SystemBrushes.GradientActiveCaption,
                                                 scalingFactorX * LINE_WIDTH + m_pos * progressStep,
                                                 scalingFactorY * LINE_WIDTH,
                                                 progressStep + progressStepCorr,
                                                 ClientSize.Height - 2 * scalingFactorY * LINE_WIDTH);
                                                 
                    // Display indicate count message
                    string indicateMessage = string.Format("{0}", m_indicateCount);

                    // Measure string
                    SizeF indicateMessageSize = bufferGraphics.MeasureString(indicateMessage, this.Font);

                    // Draw string centered
                    bufferGraphics.DrawString(indicateMessage, this.Font, SystemBrushes.ControlText,
                                              ClientSize.Width / 2 - indicateMessageSize.Width / 2.0F,
                                              ClientSize.Height / 2 - indicateMessageSize.Height / 2.0F);
 
                }
            }
            else
            {
                // Initial cleared
                bufferGraphics.Clear(SystemColors.ControlDark);

                // Fill
                bufferGraphics.FillRectangle(SystemBrushes.Control,
                                             scalingFactorX * LINE_WIDTH,
                                             scalingFactorY * LINE_WIDTH,
                                             ClientSize.Width - 2 * scalingFactorX * LINE_WIDTH,
                                             ClientSize.Height - 2 * scalingFactorY * LINE_WIDTH);
            }

            // Draw bitmap
            pe.Graphics.DrawImage(m_bufferBitmap, 0, 0);

            // Dispose the bufferGraphics
            bufferGraphics.Dispose();

            // Let base do EVENTS
            base.OnPaint(pe);
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(m_bufferBitmap != null)
				{
					m_bufferBitmap.Dispose();
				}
			}
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
    
}
