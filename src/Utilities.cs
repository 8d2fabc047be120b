/*
 * Shared helpers for the takeoff palettes: reading the drawing's alignments for lists, for lookup
 * by name and for on-screen selection, checking whether the drawing is saved, and converting
 * between numeric stations or offsets and their text forms. The CSV writers export summary table
 * rows filtered by a table definition, and WriteToAutoCADEventViewer posts a message through the
 * Civil 3D COM interface. Each alignment helper opens its own transaction on the active document,
 * so its results come from that drawing only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AECC.Interop.UiLand;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using AcadApp = Autodesk.AutoCAD.Interop.AcadApplication;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

// AutoCAD Editor Namespaces
using Autodesk.AutoCAD.EditorInput;

using GalviVio.Data_Classes;


namespace GalviVio
{
    class Utilities
    {
        /// <summary>
        /// ProgID passed to GetInterfaceObject to reach the land application's COM object, through
        /// which event viewer messages are posted.
        /// </summary>
        static readonly string AeccAppProgId = "AeccXUiLand.AeccApplication.13.3";

        /// <summary>
        /// Gets a List of AlignmentData objects from the Alignments in the current drawing
        /// </summary>
        /// <returns></returns>
        internal static List<AlignmentData> GetComboBoxAlignmentData()
        {
            List<AlignmentData> alignmentDataList = new List<AlignmentData>();

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            ObjectIdCollection alignmentIds = CivilApplication.ActiveDocument.GetAlignmentIds();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId alignmentId in alignmentIds)
                {
                    Alignment alignment = (Alignment)tr.GetObject(alignmentId, OpenMode.ForRead);
                    AlignmentData alignmentData = new AlignmentData
                    {
                        ObjectId = alignment.ObjectId,
                        Name = alignment.Name,
                        StartingStation = alignment.StartingStation,
                        EndingStation = alignment.EndingStation
                    };

                    alignmentDataList.Add(alignmentData);
                }
                // Nothing was changed, so committing only ends the read-only transaction.
                tr.Commit();
            }
            // Sorting happens before the "<None>" entry is added, so that entry is always first
            // whatever the name order; it carries no ObjectId and zero stations.
            alignmentDataList.Sort(CompareAlignmentsByName);

            AlignmentData noneAlignmentData = new AlignmentData()
            {
                Name = "<None>"
            };
            alignmentDataList.Insert(0, noneAlignmentData);

            return alignmentDataList;
        }

        /// <summary>
        /// Gets an Alignment by name from the current drawing
        /// </summary>
        /// <param name="alignmentName"></param>
        /// <returns></returns>
        internal static Alignment GetAlignmentByName(string alignmentName)
        {
            Alignment retAlignment = null;

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            ObjectIdCollection alignmentIds = CivilApplication.ActiveDocument.GetAlignmentIds();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId alignmentId in alignmentIds)
                {
                    Alignment alignment = (Alignment)tr.GetObject(alignmentId, OpenMode.ForRead);
                    // Exact, case-sensitive match: the first alignment with the name is returned,
                    // and null if none matches, so "<None>" finds nothing unless an alignment
                    // really has that name.
                    if (alignment.Name == alignmentName)
                    {
                        retAlignment = alignment;
                        break;
                    }
                }
                tr.Commit();
            }

            return retAlignment;
        }

        #region Private Methods

        /// <summary>
        /// Null names sort before all others. Two non-null names use String.CompareTo, which is
        /// culture-sensitive, so case differences count only when the names otherwise match.
        /// </summary>
        private static int CompareAlignmentsByName(AlignmentData x, AlignmentData y)
        {
            if (x.Name == null)
            {
                if (y.Name == null)
                {
                    // If x is null and y is null, they're equal 
                    return 0;
                }

                // If x is null and y is not null, y is greater. 
                return -1;
            }

            // If x is not null and y is null, x is greater. 
            if (y.Name == null)
            {
                return 1;
            }

            // If x is not null and y is not null, compare x and y 
            return x.Name.CompareTo(y.Name);
        }

        #endregion

        /// <summary>
        /// Prompts the user to select an existing alignment in the AutoCAD editor
        /// </summary>
        /// <returns></returns>
        internal static Alignment SelectAlignment()
        {
            Alignment selectedAlignment = null;

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database acCurDb = ed.Document.Database;

            // Moves focus from the palette to the drawing window so the prompt is answered there.
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

            PromptEntityOptions peo1 = new PromptEntityOptions("\nPlease select an Alignment:");
            peo1.SetRejectMessage("\nInvalid selection, Please select an Alignment:");
            // The true flag allows the Alignment class only, not classes derived from it.
            peo1.AddAllowedClass(typeof(Alignment), true);
            PromptEntityResult per = ed.GetEntity(peo1);

            // Cancel or any other result that is not OK returns null.
            if (per.Status != PromptStatus.OK) return null;

            ObjectId alignmentId = per.ObjectId;

            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                selectedAlignment = (Alignment)tr.GetObject(alignmentId, OpenMode.ForRead);

                ed.WriteMessage("\nSelected Alignment: " + string.Format("Alignment Id: {0} - Name: {1}",
                    selectedAlignment.ObjectId.ToString(), selectedAlignment.Name) + "\n");

                tr.Commit();
            }

            return selectedAlignment;
        }

        /// <summary>
        /// Checks the DWGview DBMOD Variable to determine if the drawing has been changed
        /// </summary>
        /// <returns></returns>
        internal static bool IsDrawingSaved()
        {
            bool isDrawingSaved = false;

            // DBMOD is 0 when there are no unsaved changes, and DWGTITLED is 1 once the drawing
            // has a file name. A new, unnamed drawing therefore counts as unsaved even when
            // unchanged.
            int dBModValue = Convert.ToInt32(Application.GetSystemVariable("DBMOD"));
            int dWGTitledValue = Convert.ToInt32(Application.GetSystemVariable("DWGTITLED"));
            if (dBModValue == 0 && dWGTitledValue == 1)
            {
                isDrawingSaved = true;
            }

            return isDrawingSaved;
        }

        internal static bool IsNumericPayItemId(string payItemId)
        {
            bool isNumeric = true;
            // Spaces are removed first, so "12 34" counts as numeric. An empty or all-space id
            // also returns true because the loop never runs.
            string tempPayItemId = payItemId.Replace(" ", "");

            for (int i = 0; i < tempPayItemId.Length; i++)
            {
                char digit = tempPayItemId[i];

                isNumeric = isNumeric && Char.IsDigit(digit);
            }

            return isNumeric;
        }

        internal static double ConvertStationToDouble(string stationStr)
        {
            // Expects text such as "12+34.56": the part before '+' counts hundreds and the next
            // five characters are the remainder, giving 12 * 100 + 34.56 = 1234.56.
            string stationValue = stationStr.Substring(0, stationStr.IndexOf("+"));
            string stationDecimal = stationStr.Substring(stationStr.IndexOf("+") + 1, 5);

            double station = Convert.ToDouble(stationValue);
            double decimalValue = Convert.ToDouble(stationDecimal);
            return (station * 100) + decimalValue;
        }

        internal static string ConvertDoubleToStationFormat(double stationValue)
        {
            double tempValue = Math.Round(stationValue, 2);

            // The cast binds before the division, so the whole part is divided as an int. 1234.567
            // rounds to 1234.57, which gives 12 and a remainder of 34.57, shown as "12+34.57'".
            int station = (int)tempValue / 100;
            double decimals = tempValue % 100;

            return station.ToString("###0") + "+" + decimals.ToString("00.00") + "'";
        }

        internal static string ConvertStationToReportFormat(double stationValue)
        {
            double tempValue = Math.Round(stationValue, 2);

            // Same split as ConvertDoubleToStationFormat but without the trailing apostrophe, so
            // 1234.57 gives "12+34.57".
            int station = (int)tempValue / 100;
            double decimals = tempValue % 100;

            return station.ToString("###0") + "+" + decimals.ToString("00.00");
        }

        /// <summary>
        /// Positive offsets are right of the alignment and negative ones left, so -5.5 becomes
        /// "5.50 LT", the sign dropped and the side shown instead. Zero gives ".00 LT/RT",
        /// because the "#" placeholder leaves out the leading zero.
        /// </summary>
        internal static string ConvertDoubleToOffsetFormat(double offsetValue)
        {
            string formattedOffset;

            if (offsetValue > 0)
            {
                formattedOffset = offsetValue.ToString("#.00") + " RT";
            }
            else if (offsetValue < 0)
            {
                formattedOffset = (offsetValue * -1).ToString("#.00") + " LT";
            }
            else
            {
                formattedOffset = offsetValue.ToString("#.00") + " LT/RT";
            }

            return formattedOffset;
        }

        /// <summary>
        /// Writes one quoted row per summary line whose pay item is in the table definition, in
        /// list order, with no header row. A double quote inside a description is doubled. Any
        /// existing file is overwritten.
        /// </summary>
        internal static void CreateCSVFile(List<PELTELIN.CADD.Reports.SummaryTableData> summaryTableDataList, PELTELIN.CADD.Reports.SummaryTableDefinitionData summaryTableDefinitionData, string csvOutputFilePath)
        {
            var csv = new StringBuilder();

            foreach (var stdl in summaryTableDataList)
            {
                if (summaryTableDefinitionData.PayItemIdsList.Contains(stdl.PayItemNumber))
                {
                    csv.AppendLine(string.Format("\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\"",
                        stdl.PayItemNumber, stdl.PayItemDescription?.Replace("\"", "\"\""), stdl.BeginStation, stdl.EndStation, stdl.Side, stdl.UnitOfMeasure,
                        stdl.QuantityP));
                }
            }

            // File.WriteAllText writes UTF-8 without a byte order mark and creates the file if it
            // does not exist.
            System.IO.File.WriteAllText(csvOutputFilePath, csv.ToString());
        }

        /// <summary>
        /// Writes the same rows in the same format as the overload above, but filters them by the
        /// expanded definition's pay item list.
        /// </summary>
        internal static void CreateCSVFile(List<PELTELIN.CADD.Reports.SummaryTableData> summaryTableDataList, PELTELIN.CADD.Reports.ExpandedSummaryTableDefinitionData expandedSummaryTableDefinitionData, string csvOutputFilePath)
        {
            var csv = new StringBuilder();

            foreach (var stdl in summaryTableDataList)
            {
                if (expandedSummaryTableDefinitionData.PayItemIdsList.Contains(stdl.PayItemNumber))
                {
                    csv.AppendLine(string.Format("\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\"",
                        stdl.PayItemNumber, stdl.PayItemDescription?.Replace("\"", "\"\""), stdl.BeginStation, stdl.EndStation, stdl.Side, stdl.UnitOfMeasure,
                        stdl.QuantityP));
                }
            }

            System.IO.File.WriteAllText(csvOutputFilePath, csv.ToString());
        }

        /// <summary>
        /// Each step uses a checked cast, so if the application, the land COM object or its
        /// database is unavailable, the message is dropped without an error.
        /// </summary>
        internal static void WriteToAutoCADEventViewer(Autodesk.AECC.Interop.Land.AeccEventMessageType messageType, string message)
        {
            var acadApp = Application.AcadApplication as AcadApp;
            if (acadApp != null)
            {
                AeccApplication aeccApplication = acadApp.GetInterfaceObject(AeccAppProgId) as AeccApplication;
                if (aeccApplication != null)
                {
                    Autodesk.AECC.Interop.Land.AeccDatabase aeccDatabase = aeccApplication.ActiveDocument.Database as Autodesk.AECC.Interop.Land.AeccDatabase;
                    if (aeccDatabase != null)
                    {
                        aeccDatabase.AddEvent(messageType, "PELTELIN Takeoff Manager", message);
                    }
                }
            }
        }

    }
}
