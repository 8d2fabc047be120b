/*
 * Drives the three palettes on the sample drawing the way a user would and checks the rows they
 * produce. Each test opens the drawing and builds a palette from the default AECMERGE file. It
 * then picks CL MAIN ST (index 1, after <None>) or the first view frame group, ticks the include
 * boxes and chooses pay items by their list position. The report is read from the grid of the form
 * it opens, the summary table from the CSV it writes, and the by-sheet palette from its own grid.
 * Each row is joined with '|' so it can be compared as a single string.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalviVio.User_Controls;
using PELTELIN.CADD.Reports;
using Xunit;

namespace GalviVio.Tests
{
    /// <summary>
    /// Each screen on the sample drawing, baseline CL MAIN ST, with entity manager, non-alignment
    /// and drainage objects included.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// The xref box is left as it is.
        /// </summary>
        static void CheckIncludeBoxes(TakeoffPalette palette)
        {
            palette.checkBoxIncludeEntityManagerObjects.Checked = true;
            palette.checkBoxIncludeNonAlignmentAssociatedObjects.Checked = true;
            palette.checkBoxIncludeDrainageObjects.Checked = true;
        }

        // The AECMERGE file's pay items in order: 0104 10 3, 0425 1 521, 0430 175 118, 0522 1, 0570 1 2, 0700 1 11.
        static void SelectPayItems(PayItemPalette payItemPalette, params int[] indexes)
        {
            // SetSelected(index, true) adds to the selection, so several indexes stay selected
            // together. With the order above, 4 and 5 pick sod and sign, and 2 and 4 pick pipe and
            // sod.
            foreach (int index in indexes) payItemPalette.listBoxPayItems.SetSelected(index, true);
        }

        [Fact]
        public void CreateReportShowsTheChosenPayItemsInTheStationWindow()
        {
            SampleDrawing.Open();
            QuantityReportsPalette palette = new QuantityReportsPalette(GalviVio.DefaultAecMergeFilePath);
            // Choosing the alignment fills the station boxes with its 10+00 to 20+00 range,
            // written with a foot mark.
            palette.comboBoxBaselineAlignment.SelectedIndex = 1;
            Assert.Equal(new[] { "10+00.00'", "20+00.00'" }, new[] { palette.textBoxStartingStation.Text, palette.textBoxEndingStation.Text });
            palette.textBoxEndingStation.Text = "14+00.00";
            palette.textBoxOffsetLeft.Text = "50";
            palette.textBoxOffsetRight.Text = "50";
            CheckIncludeBoxes(palette);
            SelectPayItems(palette.PayItemPalette, 4, 5);

            // The click opens a form titled Quantity Report. Last picks the newest one in case an
            // earlier form with that title is still open.
            palette.buttonCreateReport.PerformClick();

            Form reportForm = System.Windows.Forms.Application.OpenForms.Cast<Form>().Last(f => f.Text == "Quantity Report");
            List<SummaryTableData> rows = (List<SummaryTableData>)reportForm.Controls.OfType<DataGridView>().Single().DataSource;
            // Closed before the assertion, so a failing comparison does not leave the form open.
            reportForm.Close();
            // Side reads 10.00 LT - 40.00 LT here, while the summary table CSV writes the same sod
            // as 40.00 LT - 10.00 LT.
            Assert.Equal(new[]
            {
                "0570 1 2|PERFORMANCE TURF, SOD|11+00.00|12+00.00|10.00 LT - 40.00 LT|SY|500.00",
                "0700 1 11|SINGLE POST SIGN, GROUND MOUNT|11+50.00|11+50.00|20.00 RT - 20.00 RT|AS|18.00"
            }, rows.Select(r => string.Join("|", r.PayItemNumber, r.PayItemDescription, r.BeginStation, r.EndStation, r.Side, r.UnitOfMeasure, r.QuantityP)));
        }

        [Fact]
        public void CreateSummaryTableWritesTheChosenPayItemsToCsv()
        {
            SampleDrawing.Open();
            SummaryTablesPalette palette = new SummaryTablesPalette(GalviVio.DefaultAecMergeFilePath);
            palette.comboBoxAlignment.SelectedIndex = 1;
            CheckIncludeBoxes(palette);
            SelectPayItems(palette.PayItemPalette, 2, 4);
            string csvFile = Path.GetTempFileName();

            // The rows that ComputeSummaryTable returns are handed straight to WriteSummaryTable,
            // so the file holds exactly what was computed.
            palette.WriteSummaryTable(palette.ComputeSummaryTable(), csvFile);

            // Every field is quoted, and the inch mark in 18" is doubled. The sod comes before the
            // pipe even though the pipe is listed first, and the pipe's two objects make two rows,
            // one of them at 250 to 150 ft left.
            Assert.Equal(new[]
            {
                "\"0570 1 2\",\"PERFORMANCE TURF, SOD\",\"11+00.00\",\"12+00.00\",\"40.00 LT - 10.00 LT\",\"SY\",\"500.00\"",
                "\"0430 175 118\",\"PIPE CULVERT, OPTIONAL MATERIAL, ROUND, 18\"\"\",\"10+00.00\",\"11+20.00\",\"30.00 RT - 30.00 RT\",\"LF\",\"120.00\"",
                "\"0430 175 118\",\"PIPE CULVERT, OPTIONAL MATERIAL, ROUND, 18\"\"\",\"12+70.00\",\"12+70.00\",\"250.00 LT - 150.00 LT\",\"LF\",\"100.00\""
            }, File.ReadAllLines(csvFile));
        }

        [Fact]
        public void ComputeListsEachSheetsQuantities()
        {
            SampleDrawing.Open();
            QuantitiesBySheetPalette palette = new QuantitiesBySheetPalette(GalviVio.DefaultAecMergeFilePath);
            // The sample drawing has one view frame group, which holds the sheets VF - 1 and VF -
            // 2.
            palette.listBoxViewFrameGroups.SelectedIndex = 0;
            palette.textBoxOffsetLeft.Text = "50";
            palette.textBoxOffsetRight.Text = "50";
            CheckIncludeBoxes(palette);

            palette.buttonCompute.PerformClick();

            // No pay item is chosen, yet rows appear for every pay item. The unknown 9999 9 99 row
            // has an empty description and unit and a quantity of 0.00, and the sidewalk past
            // 14+00 falls on VF - 2.
            Assert.Equal(new[]
            {
                "VF - 1|0570 1 2|PERFORMANCE TURF, SOD|11+00.00|12+00.00|10.00 LT - 40.00 LT|SY|500.00",
                "VF - 1|0104 10 3|SEDIMENT BARRIER|13+00.00|14+00.00|20.00 RT - 20.00 RT|LF|100.00",
                "VF - 1|0700 1 11|SINGLE POST SIGN, GROUND MOUNT|11+50.00|11+50.00|20.00 RT - 20.00 RT|AS|18.00",
                "VF - 1|0430 175 118|PIPE CULVERT, OPTIONAL MATERIAL, ROUND, 18\"|10+00.00|11+20.00|30.00 RT - 30.00 RT|LF|120.00",
                "VF - 1|0425 1 521|INLETS, DITCH BOTTOM, TYPE C|11+20.00|11+20.00|30.00 RT - 30.00 RT|EA|1.00",
                "VF - 1|9999 9 99||10+20.00|10+80.00|5.00 LT - 5.00 LT||0.00",
                "VF - 2|0522 1|CONCRETE SIDEWALK, 4 IN THICK|14+20.00|14+80.00|10.00 RT - 16.00 RT|SY|45.00"
            }, palette.dataGridViewQuantities.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
        }
    }
}
