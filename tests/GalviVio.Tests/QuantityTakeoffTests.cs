/*
 * Runs the quantity takeoff on the sample drawing under different palette settings and checks the
 * handles it keeps, their station and offset extents, and the computed quantities. WithFlags sets
 * CL MAIN ST as the baseline and sets the four include flags, and Run opens the drawing, fills a
 * fresh QuantityTakeoffData and returns its object list. While a run is going, Run closes any box
 * titled ComputeQuantityTakeoff on each idle pass. Tests that need a station window, another
 * baseline or another drawing change the palette data or pass a temporary drawing file before
 * calling Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalviVio.Data_Classes;
using Xunit;

namespace GalviVio.Tests
{
    /// <summary>
    /// GalviVio.ComputeQuantityTakeoff on the sample drawing, with CL MAIN ST as the baseline.
    /// </summary>
    public class QuantityTakeoffTests
    {
        /// <summary>
        /// Generic so that a QuantityReportsPaletteData comes back as its own type with its station
        /// window intact. The baseline is always overwritten with CL MAIN ST, so a test that needs
        /// another baseline must set it after this call.
        /// </summary>
        static T WithFlags<T>(T paletteData, bool xref, bool entityManager, bool nonAlignment, bool drainage) where T : PaletteData
        {
            paletteData.BaselineAlignmentData = new AlignmentData { Name = "CL MAIN ST" };
            paletteData.IncludeXrefFiles = xref;
            paletteData.IncludeEntityManagerObjects = entityManager;
            paletteData.IncludeNonAlignmentAssociatedObjects = nonAlignment;
            paletteData.IncludeDrainageObjects = drainage;
            return paletteData;
        }

        /// <summary>
        /// The drawing is reopened on every call, so each run starts from the same file. A null
        /// merge path falls back to GalviVio.DefaultAecMergeFilePath. The returned list stays empty
        /// when a run stops early.
        /// </summary>
        static List<QuantityTakeoffObjectData> Run(PaletteData paletteData, string outputType, string aecMergeFilePath = null, string drawing = "SampleDrawing.xml")
        {
            SampleDrawing.Open(drawing);
            QuantityTakeoffData quantityTakeoffData = new QuantityTakeoffData();
            // A fault ends the run in an error box; closing it lets the test fail instead of waiting.
            EventHandler closeErrorBox = (sender, e) => System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "ComputeQuantityTakeoff")?.Close();
            System.Windows.Forms.Application.Idle += closeErrorBox;
            GalviVio.ComputeQuantityTakeoff(paletteData, quantityTakeoffData, outputType, null, aecMergeFilePath ?? GalviVio.DefaultAecMergeFilePath);
            // Unhooked straight after the run, so the handler does not stay attached in the
            // session the tests share.
            System.Windows.Forms.Application.Idle -= closeErrorBox;
            return quantityTakeoffData.QuantityTakeoffObjectsList;
        }

        /// <summary>
        /// Expected handles are listed in drawing order. With every flag off, nothing is kept. Xref
        /// sign 16 appears only in the rows that also turn on the xref flag.
        /// </summary>
        [Theory]
        [InlineData(false, false, false, false, "")]
        [InlineData(false, true, false, false, "5 13 14")]
        [InlineData(false, false, true, false, "7 8")]
        [InlineData(false, false, false, true, "10 11")]
        [InlineData(true, true, false, false, "5 13 14 16")]
        [InlineData(true, true, true, true, "5 7 8 10 11 12 13 14 16")]
        public void EachIncludeFlagKeepsItsObjects(bool xref, bool entityManager, bool nonAlignment, bool drainage, string expectedHandles)
        {
            List<QuantityTakeoffObjectData> objects = Run(WithFlags(new PaletteData(), xref, entityManager, nonAlignment, drainage), "SummaryTable");

            // RemoveEmptyEntries turns the empty expectation into an empty array, so the first row
            // checks that the list is empty.
            Assert.Equal(expectedHandles.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), objects.Select(o => o.ObjectHandle));
        }

        [Fact]
        public void AdhocReportKeepsObjectsInsideTheStationAndOffsetWindow()
        {
            // The window runs from 10+00 to 14+00 and from 50 ft left to 25 ft right. Xref objects
            // are left out.
            QuantityReportsPaletteData window = WithFlags(new QuantityReportsPaletteData { StartingStation = 1000, EndingStation = 1400, OffsetLeft = 50, OffsetRight = 25 }, false, true, true, true);
            List<QuantityTakeoffObjectData> objects = Run(window, "AdhocReport");

            // The drainage at 30 RT, the pipe at 150 LT and the sidewalk past 14+00 are left out.
            Assert.Equal(new[] { "5", "7", "8", "14" }, objects.Select(o => o.ObjectHandle));
            // The sod comes first because results keep drawing order. Left offsets are negative,
            // and in this run MinOffset holds -10 and MaxOffset holds -40. That is the reverse of
            // the order the SummaryTable test below expects for the same sod.
            QuantityTakeoffObjectData sod = objects[0];
            Assert.Equal(new[] { 1100.0, 1200.0, -10.0, -40.0 }, new[] { sod.MinStation, sod.MaxStation, sod.MinOffset, sod.MaxOffset });

            // South of CL SIDE ST a point has no station on it, so only its barrier and pipe are inside.
            window.BaselineAlignmentData = new AlignmentData { Name = "CL SIDE ST" };
            // Starting at 0 with 1000 ft each way leaves the 1400 ending station as the only real
            // limit, so whatever drops out is down to having no station on CL SIDE ST.
            window.StartingStation = 0;
            window.OffsetLeft = window.OffsetRight = 1000;
            Assert.Equal(new[] { "6", "12" }, Run(window, "AdhocReport").Select(o => o.ObjectHandle));
        }

        [Fact]
        public void ANoneBaselineTakesOffTheObjectsTiedToNoAlignment()
        {
            PaletteData paletteData = WithFlags(new PaletteData(), false, true, true, true);
            paletteData.BaselineAlignmentData = new AlignmentData { Name = "<None>" };

            // Sod 5 and sidewalk 13 on CL MAIN ST are left out, while barrier 7, which is tied to
            // <None>, is kept.
            Assert.Equal(new[] { "7", "8", "10", "11", "12" }, Run(paletteData, "SummaryTable").Select(o => o.ObjectHandle));
        }

        [Fact]
        public void ATaggedCivilObjectWithoutAnAlignmentReferenceIsTiedToNoAlignment()
        {
            // A one-alignment drawing whose only pay item is carried in the alignment's own
            // PELTELINPayItems XData.
            string drawing = Path.GetTempFileName();
            File.WriteAllText(drawing, "<Drawing><Alignment Name=\"CL MAIN ST\" StartingStation=\"0\" Points=\"0,0 100,0\"><XData App=\"PELTELINPayItems\"><Value Code=\"1000\">0570 1 2</Value></XData></Alignment></Drawing>");

            // The alignment is dropped when only drainage is included and kept once non-alignment
            // objects are added, so it counts as a non-alignment object.
            Assert.Empty(Run(WithFlags(new PaletteData(), false, false, false, true), "SummaryTable", null, drawing));
            Assert.Single(Run(WithFlags(new PaletteData(), false, false, true, true), "SummaryTable", null, drawing));
        }

        [Fact]
        public void QuantitiesFollowTheFormulasAndTheirXDataParameters()
        {
            List<QuantityTakeoffObjectData> objects = Run(WithFlags(new PaletteData(), true, true, true, true), "SummaryTable");
            // Single() also checks that each kept object carries exactly one pay item.
            Dictionary<string, double> quantities = objects.ToDictionary(o => o.ObjectHandle, o => o.PayItemDataList.Single().ComputedQuantity);

            Assert.Equal(500, quantities["5"], 6);   // 100 x 30 / 9 * QF 1.5
            Assert.Equal(100, quantities["7"], 6);   // length
            Assert.Equal(18, quantities["8"], 6);    // unit of measure override 12 * QF 1.5
            Assert.Equal(120, quantities["10"], 6);  // pipe 2D length
            Assert.Equal(1, quantities["11"], 6);    // count
            Assert.Equal(45, quantities["13"], 6);   // 60 x 6 / 9 + ADDQTY 5
            QuantityTakeoffObjectData sod = objects[0];
            Assert.Equal(new[] { -40.0, -10.0 }, new[] { sod.MinOffset, sod.MaxOffset });

            // EventViewerMessageList is read from GalviVio after the run, and this test expects
            // exactly one message in it: the one for handle 14's unknown pay item.
            EventViewerData missingComputeMethod = Assert.Single(GalviVio.EventViewerMessageList);
            Assert.Equal("Pay Item \"9999 9 99\" does Not have a valid Compute Method!", missingComputeMethod.Message);
        }

        [Fact]
        public void AnUnreadablePayItemFileIsLoggedAndStopsTheRun()
        {
            // A new folder under temp for each run, so the log read below holds only this run's
            // lines. ErrorsFound is static and is reset so that the assertion reflects this run
            // only.
            GalviVio.LogFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "TakeoffManagerLogFile.txt");
            GalviVio.ErrorsFound = false;

            // Points the run at a pay item file that does not exist.
            List<QuantityTakeoffObjectData> objects = Run(WithFlags(new PaletteData(), true, true, true, true), "SummaryTable", Path.Combine(SampleDrawing.Folder, "missing.xml"));

            Assert.Empty(objects);
            Assert.True(GalviVio.ErrorsFound);
            Assert.Contains("Unable to Load Pay Item XML File, Aborting Quantity Calculation", File.ReadAllText(GalviVio.LogFilePath));
        }
    }
}
