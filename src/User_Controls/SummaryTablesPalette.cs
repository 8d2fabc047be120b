/*
 * Produces a summary table as a CSV file. The takeoff runs along the chosen alignment with no
 * station or offset window, using the "SummaryTable" output type and the pay items picked in the
 * embedded PayItemPalette. WriteSummaryTable then saves the rows together with a table definition
 * built from that same selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalviVio.Data_Classes;
using PELTELIN.CADD.Reports;

namespace GalviVio.User_Controls
{
    /// <summary>
    /// The "Summary Tables" tab: a CSV summary table of the chosen pay items along an alignment.
    /// </summary>
    public class SummaryTablesPalette : TakeoffPalette
    {
        internal ComboBox comboBoxAlignment = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Width = 250 };
        internal Button buttonCreateSummaryTable = new Button { Text = "Create Summary Table", AutoSize = true };

        private readonly string _aecMergeFilePath;

        public SummaryTablesPalette(string aecMergeFilePath)
        {
            _aecMergeFilePath = aecMergeFilePath;
            PayItemPalette = new PayItemPalette(aecMergeFilePath);

            AddControl("Alignment:", comboBoxAlignment);
            AddIncludeCheckBoxes();
            AddControl("Table Pay Items:", PayItemPalette);
            AddControl(null, buttonCreateSummaryTable);

            buttonCreateSummaryTable.Click += buttonCreateSummaryTable_Click;
            LoadAlignmentComboBoxes();
        }

        public PayItemPalette PayItemPalette { get; }

        public void LoadAlignmentComboBoxes()
        {
            LoadAlignmentComboBox(comboBoxAlignment);
        }

        private void buttonCreateSummaryTable_Click(object sender, EventArgs e)
        {
            // The takeoff runs before the save dialog opens, so cancelling the dialog discards the
            // finished rows.
            List<SummaryTableData> rows = ComputeSummaryTable();

            using (SaveFileDialog saveFileDialog = new SaveFileDialog { Title = "Save Summary Table", Filter = "CSV Files (*.csv)|*.csv", DefaultExt = "csv" })
            {
                if (saveFileDialog.ShowDialog() == DialogResult.OK) { WriteSummaryTable(rows, saveFileDialog.FileName); }
            }
        }

        internal List<SummaryTableData> ComputeSummaryTable()
        {
            // Only the baseline and include options are set; a plain PaletteData carries no
            // stations or offsets.
            PaletteData paletteData = ReadIncludeCheckBoxes(new PaletteData { BaselineAlignmentData = (AlignmentData)comboBoxAlignment.SelectedItem });
            return GalviVio.RunQuantityTakeoff(paletteData, "SummaryTable", PayItemPalette.SelectedPayItemIds, _aecMergeFilePath);
        }

        internal void WriteSummaryTable(List<SummaryTableData> rows, string csvOutputFilePath)
        {
            // The pay item selection is read again at write time, so it must not change between
            // ComputeSummaryTable and this call, or the table definition and rows will describe
            // different pay items.
            Utilities.CreateCSVFile(rows, new SummaryTableDefinitionData { PayItemIdsList = PayItemPalette.SelectedPayItemIds }, csvOutputFilePath);
        }
    }
}
