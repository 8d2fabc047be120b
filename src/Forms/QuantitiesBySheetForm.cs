/*
 * A fixed-size dialog whose only control is a QuantitiesBySheetPalette filling its client area.
 * The AECMERGE path given to the form goes straight to the palette, which keeps it for its takeoff
 * runs.
 */
using System.Drawing;
using System.Windows.Forms;
using GalviVio.User_Controls;

namespace GalviVio.Forms
{
    /// <summary>
    /// The Quantities By Sheet dialog.
    /// </summary>
    public class QuantitiesBySheetForm : Form
    {
        internal QuantitiesBySheetPalette quantitiesBySheetPalette;

        public QuantitiesBySheetForm(string aecMergeFilePath)
        {
            Text = "Quantities By Sheet";
            Size = new Size(900, 650);
            quantitiesBySheetPalette = new QuantitiesBySheetPalette(aecMergeFilePath) { Dock = DockStyle.Fill };
            Controls.Add(quantitiesBySheetPalette);
        }
    }
}
