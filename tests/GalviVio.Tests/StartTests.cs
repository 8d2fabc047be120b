/*
 * Runs the plug-in's commands and opens and closes drawings as a user would, then inspects the
 * palette set and the dialogs the plug-in shows. Palette finds the one tab page control of a given
 * type inside the palette set's single TabControl. AlignmentNames reads a combo box's alignment
 * names in order. The palette set is a static on GalviVio, so opening another drawing or closing
 * documents acts on the palette set that an earlier command showed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using GalviVio.Data_Classes;
using GalviVio.Forms;
using GalviVio.User_Controls;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace GalviVio.Tests
{
    /// <summary>
    /// The commands and document events, through the host stand-in as a user drives it.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Single() fails if the set holds more than one TabControl or more than one page control
        /// of type T.
        /// </summary>
        static T Palette<T>()
        {
            TabControl tabControl = GalviVio.TakeoffManagerPaletteSet.Controls.OfType<TabControl>().Single();
            return tabControl.TabPages.Cast<TabPage>().Select(p => p.Controls[0]).OfType<T>().Single();
        }

        static string[] AlignmentNames(ComboBox comboBox)
        {
            // The items are AlignmentData objects, so their names are read directly; <None> is
            // always listed first.
            return comboBox.Items.Cast<AlignmentData>().Select(a => a.Name).ToArray();
        }

        [Fact]
        public void GalviVioCommandShowsThePaletteSetWithTheDrawingsAlignments()
        {
            SampleDrawing.Open();
            // Run in lower case here and as GalviVio elsewhere, so both spellings must reach the
            // same command.
            Host.RunCommand("galvivio");

            Assert.True(GalviVio.TakeoffManagerPaletteSet.Visible);
            Assert.Equal("PELTELIN Takeoff Manager", GalviVio.TakeoffManagerPaletteSet.Text);
            Assert.Equal(new Size(300, 550), GalviVio.TakeoffManagerPaletteSet.Size);
            Assert.Equal(new[] { "Quantity Reports", "Summary Tables" }, GalviVio.TakeoffManagerPaletteSet.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(p => p.Text));
            Assert.Equal(new[] { "<None>", "CL MAIN ST", "CL SIDE ST" }, AlignmentNames(Palette<QuantityReportsPalette>().comboBoxBaselineAlignment));
            Assert.Equal(new[] { "<None>", "CL MAIN ST", "CL SIDE ST" }, AlignmentNames(Palette<SummaryTablesPalette>().comboBoxAlignment));
        }

        [Fact]
        public void QuantitiesBySheetCommandListsTheViewFrameGroups()
        {
            SampleDrawing.Open();
            List<string> viewFrameGroups = null;
            // The command does not return while its dialog is open, so the list is read from an
            // idle handler. The null check skips idle passes that come before the form exists.
            EventHandler readAndCloseDialog = (sender, e) =>
            {
                QuantitiesBySheetForm form = System.Windows.Forms.Application.OpenForms.OfType<QuantitiesBySheetForm>().FirstOrDefault();
                if (form == null) return;
                viewFrameGroups = form.quantitiesBySheetPalette.listBoxViewFrameGroups.Items.Cast<string>().ToList();
                form.Close();
            };

            System.Windows.Forms.Application.Idle += readAndCloseDialog;
            Host.RunCommand("QuantitiesBySheet");
            System.Windows.Forms.Application.Idle -= readAndCloseDialog;

            Assert.Equal(new[] { "VFG - Plan" }, viewFrameGroups);
        }

        [Fact]
        public void ActivatingAnotherDrawingReloadsTheAlignmentsAndClearsTheFilters()
        {
            SampleDrawing.Open();
            Host.RunCommand("GalviVio");
            QuantityReportsPalette reportsPalette = Palette<QuantityReportsPalette>();
            reportsPalette.PayItemPalette.textBoxPayItemFilter.Text = "SOD";
            reportsPalette.checkBoxIncludeXrefFiles.Checked = true;

            string otherDrawing = Path.GetTempFileName();
            File.WriteAllText(otherDrawing, "<Drawing><Alignment Name=\"CL OTHER\" StartingStation=\"0\" Points=\"0,0 100,0\"/></Drawing>");
            // Opening the drawing makes it the active document. The palettes refresh without
            // running another command.
            Application.DocumentManager.Open(otherDrawing);

            Assert.Equal(new[] { "<None>", "CL OTHER" }, AlignmentNames(reportsPalette.comboBoxBaselineAlignment));
            Assert.Equal(new[] { "<None>", "CL OTHER" }, AlignmentNames(Palette<SummaryTablesPalette>().comboBoxAlignment));
            // The filter is cleared, all six pay items are listed again, and the xref box is
            // unticked.
            Assert.Equal("", reportsPalette.PayItemPalette.textBoxPayItemFilter.Text);
            Assert.Equal(6, reportsPalette.PayItemPalette.listBoxPayItems.Items.Count);
            Assert.False(reportsPalette.checkBoxIncludeXrefFiles.Checked);
        }

        [Fact]
        public void ClosingTheLastDrawingHidesThePaletteSet()
        {
            // Closes whatever earlier tests left open, so the two documents opened next are the
            // only ones.
            foreach (Document document in Application.DocumentManager.Cast<Document>().ToList()) document.CloseAndDiscard();
            Document first = SampleDrawing.Open();
            Document second = SampleDrawing.Open();
            Host.RunCommand("GalviVio");

            // With one drawing still open, the palette set stays visible; closing the last one
            // hides it.
            second.CloseAndDiscard();
            Assert.True(GalviVio.TakeoffManagerPaletteSet.Visible);

            first.CloseAndDiscard();
            Assert.False(GalviVio.TakeoffManagerPaletteSet.Visible);
        }
    }
}
