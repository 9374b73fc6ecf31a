// Stand-in for the phone's printer, the platform's IPrintService: a printed job is written to the
// Printed folder of the app's storage, and the job is named on standard output.
using System;
using System.IO;
using EvriDor.ArtistGrid.Services;

namespace Printer
{
    public class PrintService : IPrintService
    {
        public static string PrintedFolderPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Printed");

        public bool PrintImage(Stream img, PrintOrientation printOrientation, string targetFileName)
        {
            Print(img, targetFileName + ".png");
            Console.WriteLine($"printer: {targetFileName} ({printOrientation})");
            return true;
        }

        public bool PrintPdfFile(Stream file)
        {
            Print(file, "document.pdf");
            Console.WriteLine("printer: document.pdf");
            return true;
        }

        static void Print(Stream content, string fileName)
        {
            Directory.CreateDirectory(PrintedFolderPath);
            using (var output = File.Create(Path.Combine(PrintedFolderPath, fileName)))
                content.CopyTo(output);
        }
    }
}
