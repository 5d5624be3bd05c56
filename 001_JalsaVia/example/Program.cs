using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalsaVia;
using JalsaVia.Util;
using PdfSharp.Fonts;
using PdfSharp.Snippets.Font;

namespace JalsaViaExample
{
    /// <summary>
    /// An example host of the JalsaVia library: one window with its install, receive and delete
    /// controls, and a button that prints a report file's lines through PrintEngine.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // PDFsharp finds no font by itself on Linux.
            GlobalFontSettings.FallbackFontResolver = new FailsafeFontResolver();

            // Received reports go to the folder given, or to "PSION Test Reports" in the home folder.
            string testFilesPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PSION Test Reports");
            Directory.CreateDirectory(testFilesPath);

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            panel.Controls.Add(new InstallControl());
            panel.Controls.Add(new ReceiveReportsControl { TestFilesPath = testFilesPath });
            panel.Controls.Add(new DeleteReportsControl { TestFilesPath = testFilesPath });

            Button print = new Button { Text = "Print Test Report...", Width = 160 };
            print.Click += (sender, e) => PrintReportFile(testFilesPath);
            panel.Controls.Add(print);

            Form form = new Form { Text = "JalsaVia example", Width = 540, Height = 880 };
            form.Controls.Add(panel);
            Application.Run(form);
        }

        private static void PrintReportFile(string testFilesPath)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { InitialDirectory = testFilesPath })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;

                try
                {
                    new PrintEngine().GenerateReport(File.ReadAllLines(dialog.FileName).ToList(), Path.GetFileNameWithoutExtension(dialog.FileName) + ".pdf");
                }
                catch (Win32Exception ex)
                {
                    // The PDF is saved; only the viewer could not be started.
                    MessageBox.Show("The report is saved, but no viewer could be started: " + ex.Message, "Print");
                }
            }
        }
    }
}
