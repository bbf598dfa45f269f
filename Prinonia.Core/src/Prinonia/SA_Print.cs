namespace Prinonia.SA_Print
{
    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    /// <summary>
    /// Prints the text of a RichTextBox (the DEA log) on the default printer, in the box's font,
    /// over as many pages as it needs.
    /// </summary>
    internal class SA_DocumentPrint
    {
        private string restTekst;
        private Font font;

        public void PrintTekst(RichTextBox tekstBox)
        {
            restTekst = tekstBox.Text;
            font = tekstBox.Font;
            try
            {
                using (PrintDocument dokument = new PrintDocument())
                {
                    dokument.DocumentName = "DEA log";
                    dokument.PrintPage += PrintSide;
                    dokument.Print();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fejl ved udskrift: " + ex.Message);
            }
        }

        private void PrintSide(object sender, PrintPageEventArgs e)
        {
            // Fills the page's margin bounds with whole lines and carries the rest to the next page.
            int tegn;
            int linjer;
            e.Graphics.MeasureString(restTekst, font, e.MarginBounds.Size, StringFormat.GenericTypographic, out tegn, out linjer);
            e.Graphics.DrawString(restTekst.Substring(0, tegn), font, Brushes.Black, e.MarginBounds, StringFormat.GenericTypographic);
            restTekst = restTekst.Substring(tegn);
            e.HasMorePages = restTekst.Length > 0;
        }
    }
}
