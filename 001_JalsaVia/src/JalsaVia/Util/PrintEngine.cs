/*
 * Builds a multi-page A4 PDF from a list of text lines with PdfSharp, then lets the user save and
 * open it. GenerateReport creates m_document and calls AddNewPage for each page, which stamps a
 * small title-and-time line near the bottom. It then writes the lines down the page and hands the
 * document to SavePDF. Both helpers read m_document, so it must exist before either runs; one
 * report time is captured, so every page shows the same stamp.
 */
using System;
using System.Collections.Generic;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;


namespace JalsaVia.Util
{
    public class PrintEngine
    {
        
        private const int MARGIN_SIDE = 30;

        private const int MARGIN_TOP = 20;
        private const string FONT_NAME = "Courier New";
        private const double HEADER_SIZE = 24.0;

        /// <summary>
        /// Shared by GenerateReport, AddNewPage and SavePDF, and replaced on each GenerateReport
        /// call.
        /// </summary>
        private PdfDocument m_document;

        private PdfPage m_page;

        private XColor m_brushColor;

        private SELTEVIA.Util.Logging.ILog m_log;

        public PrintEngine()
        {
            m_log = SELTEVIA.Util.Logging.LogManager.GetLogger(this);

            m_brushColor = new XColor();

            m_brushColor.R = (byte) 0;
            m_brushColor.G = (byte) 73;
            m_brushColor.B = (byte) 153;
        }

        /// <summary>
        /// Draws each string on its own 14-point row in 12-point Courier New; filename is only the
        /// name offered in the save dialog.
        /// </summary>
        public void GenerateReport(List<string> report, string filename)
        {
            DateTime rpTime = DateTime.Now;

            // Create new PDF document.
            m_document = new PdfDocument();

            // Add a new page with a title
            m_page = AddNewPage("MP-4000 Tester", rpTime);

            // Set values to draw on page.          
            XBrush txtBrush = new XSolidBrush(XColors.Black);
          
            XGraphics gfx = XGraphics.FromPdfPage(m_page);

            XTextFormatter textFormat = new XTextFormatter(gfx);
            textFormat.Alignment = XParagraphAlignment.Left;

            XPen linePen = new XPen(m_brushColor, 0.7);

            XBrush shadeBrush = new XSolidBrush(XColor.FromArgb(242, 242, 242));

            // Rows start 70 points down; an A4 portrait page is 842 points high, so a break
            // follows once yLine passes 802: rows fall at 70, 84 … 798, giving 53 per page.
            double yLine = 70;
            XFont dataFont = new XFont(FONT_NAME, 12, XFontStyleEx.Regular);
            foreach (string s in report)
            {
                textFormat.DrawString(s, dataFont, txtBrush, new XRect(40, yLine, (double)m_page.Width, 14));
                
                yLine += 14;
                if (yLine > m_page.Height - 40)
                {
                    // The old page's graphics are released and a new XGraphics and formatter are
                    // built, since a formatter draws only on its own page; because the break is
                    // checked after each row, a report that exactly fills a page still gets a new
                    // page.
                    gfx.Dispose();
                    m_page = AddNewPage("MP-4000 Tester", rpTime);
                    yLine = 70;
                    gfx = XGraphics.FromPdfPage(m_page);
                    textFormat = new XTextFormatter(gfx);                    
                }
            }

            SavePDF(filename, rpTime);
        }


        /// <summary>
        /// Offers filetype as the default name in the user's Documents folder, with the PDF filter
        /// preselected (FilterIndex is 1-based); on cancel nothing is saved.
        /// </summary>
        private void SavePDF(string filetype, DateTime reportTime)
        {
            System.Windows.Forms.SaveFileDialog sDialog = new System.Windows.Forms.SaveFileDialog();

            sDialog.Filter = "All files (*.*)|*.*|PDF files (*.pdf)|*.pdf";
            sDialog.FilterIndex = 2;
            sDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            sDialog.RestoreDirectory = true;


            sDialog.FileName = filetype;
            // Save the document...
            if (sDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = sDialog.FileName;
                // After saving, the file is opened through the shell so the default PDF viewer
                // shows it.
                m_document.Save(path);
                // ...and start a viewer.
                System.Diagnostics.Process.Start(path);
            }
        }


        /// <summary>
        /// Appends an A4 portrait page and writes the title and a 24-hour timestamp in 6-point
        /// type, right-aligned in a strip 20 points above the bottom edge between the side margins;
        /// errors are logged and rethrown.
        /// </summary>
        private PdfPage AddNewPage(string title, DateTime reportTime)
        {
            PdfPage page = null;

            try
            {
                page = m_document.AddPage();
                page.Size = PageSize.A4;
                page.Orientation = PageOrientation.Portrait;

                XGraphics gfx = XGraphics.FromPdfPage(page);

                XColor xcolor;
                xcolor = new XColor();
                // Use XColors.Apricot and XColors.Navy to see which colors are supported
                xcolor.R = (byte)0;
                xcolor.G = (byte)73;
                xcolor.B = (byte)153;
                XSolidBrush brush = new XSolidBrush(m_brushColor);
                XBrush titleBrush = new XSolidBrush(XColors.Black);

                XFont xFont = new XFont(FONT_NAME, HEADER_SIZE, XFontStyleEx.Bold);

                XTextFormatter textFormat = new XTextFormatter(gfx);
                textFormat.Alignment = XParagraphAlignment.Right;

                xFont = new XFont(FONT_NAME, 6, XFontStyleEx.Regular);

                string headerTitle = string.Format("{0} {1}", title, reportTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    
                textFormat.DrawString(headerTitle, xFont, titleBrush, new XRect(MARGIN_SIDE, page.Height - 20, page.Width - 60, 18), XStringFormats.TopLeft);

                gfx.Dispose();
            }
            catch (Exception excptn)
            {
                m_log.Error("AddNewPage", excptn);
                throw excptn;
            }
            return page;
        }

        /// <summary>
        /// Fits a size inside maxWidth by maxHeight and keeps its aspect ratio. 200x100 into
        /// 100x100 gives ratios 2 and 1, so 100x50; 100x200 gives 0.5, so 50x100. The zero checks
        /// prevent division by zero.
        /// </summary>
        private XSize ScaleSize(XSize imageSize, double maxWidth, double maxHeight)
        {
            XSize newSize;
            newSize = new XSize();
            // Image size must not be zero.
            try
            {
                if (imageSize.Width == 0)
                {
                    throw new ArgumentOutOfRangeException("imageSize.Width", "Cannot be 0");
                }
                if (imageSize.Height == 0)
                {
                    throw new ArgumentOutOfRangeException("imageSize.Height", "Cannot be 0");
                }
                if (maxHeight == 0)
                {
                    throw new ArgumentOutOfRangeException("maxHeight", "Cannot be 0");
                }

                // Calculate aspect ratio.
                double targetRatio = maxWidth / maxHeight;
                double imageRatio = imageSize.Width / imageSize.Height;

                // Scale image in x direction.
                if (imageRatio >= targetRatio)
                {
                    newSize.Width = maxWidth;
                    newSize.Height = maxWidth / imageSize.Width * imageSize.Height;
                }
                    // Scale image in y direction.
                else
                {
                    newSize.Height = maxHeight;
                    newSize.Width = maxHeight / imageSize.Height * imageSize.Width;
                }
            }
            catch (Exception excptn)
            {
                m_log.Error("ScaleSize", excptn);
                throw;
            }
            return newSize;
        }
    }
}
