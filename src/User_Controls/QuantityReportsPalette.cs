/*
 * Builds an ad hoc quantity report. Picking a baseline alignment prefills the station boxes with
 * its full range. The user can narrow the stations and type the offsets, and Create Report parses
 * all four values into one QuantityReportsPaletteData. That data, the include options and the pay
 * items chosen in the embedded PayItemPalette go to RunQuantityTakeoff. The returned rows are
 * shown in a new grid window that does not block the user.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalviVio.Data_Classes;
using PELTELIN.CADD.Reports;

namespace GalviVio.User_Controls
{
    /// <summary>
    /// The "Quantity Reports" tab: an ad hoc report of the chosen pay items inside a station and
    /// offset window of the baseline alignment.
    /// </summary>
    public class QuantityReportsPalette : TakeoffPalette
    {
        internal ComboBox comboBoxBaselineAlignment = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Width = 250 };
        internal TextBox textBoxStartingStation = new TextBox();
        internal TextBox textBoxEndingStation = new TextBox();
        internal TextBox textBoxOffsetLeft = new TextBox();
        internal TextBox textBoxOffsetRight = new TextBox();
        internal Button buttonCreateReport = new Button { Text = "Create Report", AutoSize = true };

        private readonly string _aecMergeFilePath;

        public QuantityReportsPalette(string aecMergeFilePath)
        {
            _aecMergeFilePath = aecMergeFilePath;
            // The palette reads the AECMERGE file itself without a try, so a file that can't be
            // read throws out of this constructor. The takeoff's LoadPayItemData reports the same
            // failure by returning true instead.
            PayItemPalette = new PayItemPalette(aecMergeFilePath);

            AddControl("Baseline Alignment:", comboBoxBaselineAlignment);
            AddControl("Starting Station:", textBoxStartingStation);
            AddControl("Ending Station:", textBoxEndingStation);
            AddControl("Offset Left:", textBoxOffsetLeft);
            AddControl("Offset Right:", textBoxOffsetRight);
            AddIncludeCheckBoxes();
            AddControl("Pay Items:", PayItemPalette);
            AddControl(null, buttonCreateReport);

            comboBoxBaselineAlignment.SelectedIndexChanged += comboBoxBaselineAlignment_SelectedIndexChanged;
            buttonCreateReport.Click += buttonCreateReport_Click;
            LoadAlignmentComboBoxes();
        }

        public PayItemPalette PayItemPalette { get; }

        public void LoadAlignmentComboBoxes()
        {
            LoadAlignmentComboBox(comboBoxBaselineAlignment);
        }

        private void comboBoxBaselineAlignment_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each new selection overwrites the station boxes, discarding any edits; the typed
            // values are parsed again only at Create Report.
            AlignmentData alignmentData = (AlignmentData)comboBoxBaselineAlignment.SelectedItem;
            textBoxStartingStation.Text = Utilities.ConvertDoubleToStationFormat(alignmentData.StartingStation);
            textBoxEndingStation.Text = Utilities.ConvertDoubleToStationFormat(alignmentData.EndingStation);
        }

        private void buttonCreateReport_Click(object sender, EventArgs e)
        {
            QuantityReportsPaletteData quantityReportsPaletteData;
            try
            {
                // Any parse failure, including an empty box or a station not written like
                // 12+34.56, abandons the report before any takeoff runs.
                quantityReportsPaletteData = new QuantityReportsPaletteData
                {
                    BaselineAlignmentData = (AlignmentData)comboBoxBaselineAlignment.SelectedItem,
                    StartingStation = Utilities.ConvertStationToDouble(textBoxStartingStation.Text),
                    EndingStation = Utilities.ConvertStationToDouble(textBoxEndingStation.Text),
                    OffsetLeft = Convert.ToDouble(textBoxOffsetLeft.Text),
                    OffsetRight = Convert.ToDouble(textBoxOffsetRight.Text)
                };
            }
            catch (System.Exception)
            {
                ShowInvalidEntryMessage("stations (for example 12+34.56) and offsets");
                return;
            }

            // An empty pay item selection passes an empty list, not null; QuantitiesBySheetPalette
            // passes null instead.
            List<SummaryTableData> rows = GalviVio.RunQuantityTakeoff(ReadIncludeCheckBoxes(quantityReportsPaletteData), "AdhocReport", PayItemPalette.SelectedPayItemIds, _aecMergeFilePath);

            // Each click opens another window. The grid binds to the SummaryTableData list, so its
            // columns come from that type's public properties.
            Form reportForm = new Form { Text = "Quantity Report", Size = new Size(900, 400) };
            reportForm.Controls.Add(new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = rows });
            reportForm.Show();
        }
    }
}
