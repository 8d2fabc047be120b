/*
 * Registers the commands that open the takeoff palettes and the sheet dialog, keeps those palettes
 * in step with the active drawing, and computes pay item quantities for tagged drawing objects.
 * ComputeQuantityTakeoff reads each tagged object in a read-only transaction and filters it by
 * alignment, by object kind and, for ad hoc reports, by station and offset. It then loads each
 * kept object's geometry, station extents and pay item data. ApplyFormulaParameterOverrides must
 * run before ComputePayItemQuantities, because the formulas substitute the override values it
 * writes into each pay item's compute data. Messages from a run collect in the shared static
 * EventViewerMessageList, which each takeoff clears first, and a pay item load failure sets
 * ErrorsFound.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

// AutoCAD Namespaces
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.Civil.ApplicationServices;

// CADD Support Namespaces
using Autodesk.Civil.DatabaseServices;
using PELTELIN.CADD.Civil3D;
using PELTELIN.CADD.Common;
using PELTELIN.CADD.Reports;
using GalviVio.Data_Classes;
using GalviVio.Data_Loaders;
using GalviVio.Forms;
using GalviVio.User_Controls;
using NCalc;
using Expression = NCalc.Expression;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

// AutoCAD Editor Namespaces
using Autodesk.AutoCAD.EditorInput;

using System.Runtime.InteropServices;

using adsk_exc = Autodesk.AutoCAD.Runtime.Exception;

[assembly: CommandClass(typeof(GalviVio.GalviVio))]
namespace GalviVio
{
    public partial class GalviVio
    {
        /// <summary>
        /// Static, so one palette set serves every instance of the command class; it is created by
        /// the first GalviVio command and reused after that.
        /// </summary>
        public static PaletteSet TakeoffManagerPaletteSet;

        /// <summary>
        /// Set only when the palette set is first created; the document event handlers check it for
        /// null before refreshing it.
        /// </summary>
        private QuantityReportsPalette _reportsPalette;
        /// <summary>
        /// Stays null until the QuantitiesBySheet command has run; after that it refers to the
        /// palette of the most recent dialog.
        /// </summary>
        private QuantitiesBySheetPalette _sheetPalette;
        private SummaryTablesPalette _summaryPalette;
        /// <summary>
        /// Set to true when pay item data cannot be loaded during a takeoff; this code never sets
        /// it back to false.
        /// </summary>
        public static bool ErrorsFound;

        /// <summary>
        /// Holds messages raised while computing quantities; ComputeQuantityTakeoff clears it at
        /// the start, so it only ever holds the latest run's messages.
        /// </summary>
        public static List<EventViewerData> EventViewerMessageList = new List<EventViewerData>();

        /// <summary>
        /// Log file under the user's local application data folder, written when pay item data
        /// fails to load.
        /// </summary>
        public static string LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\FDOT\TakeoffManager\TakeoffManagerLogFile.txt";
        /// <summary>
        /// Pay item definition file passed to both palettes and to the sheet dialog. No separator
        /// is added, so the registered local directory must end in one for the path to join
        /// correctly.
        /// </summary>
        public static string DefaultAecMergeFilePath = PELTELINAutoCADEnvironment.LocalDirectoryReg + @"Data\Pay Item Data\AECMERGE.XML";

        /// <summary>
        /// Opens the palette set, creating it with its two tabs on first use, then hooks the
        /// document events that keep it current.
        /// </summary>
        [CommandMethod("GalviVio")]
        public void CreateTakeoffManagerPalette()
        {
            // First create the palette set if it hasn't already been created
            if (TakeoffManagerPaletteSet == null)
            {
                // The fixed GUID identifies the palette set, so the host can restore its saved
                // position and size between sessions.
                TakeoffManagerPaletteSet = new PaletteSet("PELTELIN Takeoff Manager", "GalviVio", new System.Guid("C6D19F40-C31A-49E8-A653-0C2226B77FBE"));
                TakeoffManagerPaletteSet.Size = new Size(300, 550);

                // Both tabs read pay item definitions from the same default file.
                _reportsPalette = new QuantityReportsPalette(DefaultAecMergeFilePath);
                TakeoffManagerPaletteSet.Add("Quantity Reports", _reportsPalette);

                _summaryPalette = new SummaryTablesPalette(DefaultAecMergeFilePath);
                TakeoffManagerPaletteSet.Add("Summary Tables", _summaryPalette);
            }

            // Finally display the palette set
            TakeoffManagerPaletteSet.Visible = true;

            //Subscribe to DocumentActivated Event
            Application.DocumentManager.DocumentActivated -= DocumentActivatedEventHandler;
            // Removing each handler just before adding it keeps a single subscription when the
            // command runs more than once, so each event triggers only one refresh.
            Application.DocumentManager.DocumentActivated += DocumentActivatedEventHandler;
            Application.DocumentManager.DocumentToBeDestroyed -= DocumentToBeDestroyedEventHandler;
            Application.DocumentManager.DocumentToBeDestroyed += DocumentToBeDestroyedEventHandler;
        }

        /// <summary>
        /// Shows the sheet-based quantities dialog modally and keeps a reference to its palette, so
        /// document activation can refresh its view frame list.
        /// </summary>
        [CommandMethod("QuantitiesBySheet")]
        public void CreateQuantitiesBySheetForm()
        {
            QuantitiesBySheetForm quantitiesBySheetForm = new QuantitiesBySheetForm(DefaultAecMergeFilePath);
            _sheetPalette = quantitiesBySheetForm.quantitiesBySheetPalette;
            quantitiesBySheetForm.ShowDialog();
            // ShowDialog does not dispose the form when it closes, so it is disposed here.
            quantitiesBySheetForm.Dispose();
        }

        /// <summary>
        /// DocumentActivated Event Handler
        /// </summary>
        /// <param name="senderObj"></param>
        /// <param name="args"></param>
        public void DocumentActivatedEventHandler(System.Object senderObj, DocumentCollectionEventArgs args)
        {
            // Does nothing until the palette set exists, so switching drawings before the first
            // GalviVio command leaves the palettes untouched.
            if (TakeoffManagerPaletteSet != null)
            {
                if (args.Document != null)
                {
                    if (_reportsPalette != null)
                    {
                        if (_reportsPalette.PayItemPalette != null)
                        {
                            // Clears the pay item filters so that filters set while another
                            // drawing was active do not carry over.
                            _reportsPalette.PayItemPalette.ClearPayItemFilters();
                        }

                        // Reloads the alignment lists from the newly active drawing and resets the
                        // xref option to unchecked for each drawing.
                        _reportsPalette.LoadAlignmentComboBoxes();
                        _reportsPalette.checkBoxIncludeXrefFiles.Checked = false;
                    }

                    if (_sheetPalette != null)
                    {
                        // View frame groups belong to the drawing, so the list is rebuilt for the
                        // active one.
                        _sheetPalette.LoadViewFrameGroupsListBox();
                    }

                    if (_summaryPalette != null)
                    {
                        _summaryPalette.LoadAlignmentComboBoxes();
                    }
                }
            }
        }

        /// <summary>
        /// DocumentToBeDestroyed Event Handler
        /// </summary>
        /// <param name="senderObj"></param>
        /// <param name="args"></param>
        public void DocumentToBeDestroyedEventHandler(System.Object senderObj, DocumentCollectionEventArgs args)
        {
            // The closing document is still counted at this point, so a count below two means the
            // last open drawing is closing and the palette set is hidden.
            if (((DocumentCollection)senderObj).Count < 2)
            {
                TakeoffManagerPaletteSet.Visible = false;
            }
        }

        /// <summary>
        /// Collects every tagged object that passes the alignment, type and, for "AdhocReport",
        /// station and offset filters, loads its pay items and computes quantities into
        /// quantityTakeoffData. The transaction is always aborted, so nothing in the drawing
        /// changes.
        /// </summary>
        public static void ComputeQuantityTakeoff(PaletteData paletteData, QuantityTakeoffData quantityTakeoffData, string outputType, List<string> selectedPayItemIds, string aecMergeFilePath)
        {
            Alignment baselineAlignment = null;
            // The station and offset limits stay zero unless outputType is "AdhocReport", the only
            // output type that reads them.
            double startingStation = 0;
            double endingStation = 0;
            double offsetLeft = 0;
            double offsetRight = 0;

            // Cleared here so the messages that ComputePayItemQuantities adds belong only to this
            // run.
            EventViewerMessageList.Clear();

            try
            {
                //Get the current document and database, and start a transaction
                Document acDoc = Application.DocumentManager.MdiActiveDocument;
                Database acCurDb = acDoc.Database;

                // The lock is needed because the database is used from a palette, which runs
                // outside a command.
                using (acDoc.LockDocument())
                {
                    using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
                    {
                        // The palette's alignment data is recorded on the result even when no
                        // alignment object is found for it.
                        quantityTakeoffData.BaselineAlignment = paletteData.BaselineAlignmentData;

                        //Get the Baseline(Reference) Alignment
                        if (paletteData.BaselineAlignmentData != null)
                        {
                            // baselineAlignment stays null for "<None>" or an unknown name; the
                            // filters below then find no object on it.
                            baselineAlignment = Utilities.GetAlignmentByName(paletteData.BaselineAlignmentData.Name);
                        }

                        //Get the Starting Station, Ending Station and Offsets if this is the Adhoc Report
                        if (outputType == "AdhocReport")
                        {
                            // This cast requires "AdhocReport" to come with
                            // QuantityReportsPaletteData; any other palette data throws
                            // InvalidCastException, which the outer handler catches.
                            QuantityReportsPaletteData quantityReportsPaletteData = (QuantityReportsPaletteData)paletteData;
                            startingStation = quantityReportsPaletteData.StartingStation;
                            endingStation = quantityReportsPaletteData.EndingStation;
                            offsetLeft = quantityReportsPaletteData.OffsetLeft;
                            offsetRight = quantityReportsPaletteData.OffsetRight;
                        }

                            // The xref setting is passed through when collecting ids; each
                            // returned id is then opened in this transaction.
                            ObjectIdCollection objectIdsWithPayItemData = GetObjectIdsWithPayItemData(paletteData.IncludeXrefFiles);
                            foreach (ObjectId objId in objectIdsWithPayItemData)
                            {
                                QuantityTakeoffObjectData quantityTakeoffObjectData = new QuantityTakeoffObjectData();
                                // Opened for read only; the object is never modified.
                                DBObject acadObj = tr.GetObject(objId, OpenMode.ForRead);
                                quantityTakeoffObjectData.ObjectId = objId;
                                quantityTakeoffObjectData.ObjectType = acadObj.GetType();
                                quantityTakeoffObjectData.ObjectTypeName = acadObj.GetType().Name;
                                quantityTakeoffObjectData.ObjectHandle = acadObj.Handle.ToString();

                                //Load Entity Manager Xdata
                                QuantityTakeoffObjectDataLoader.LoadEntityManagerXData(acadObj, quantityTakeoffObjectData.EntityManagerXData);

                                //Load Entity Manager data and Continue if the Alignment Name does not Match or is not null
                                EntityManagerDataLoader.LoadEntityManagerData(quantityTakeoffObjectData);
                                // Objects whose entity data names this application go through the
                                // entity manager filter; all other tagged objects go through the
                                // drainage filter. With entity manager objects included, an object
                                // on the baseline passes and one on another named alignment is
                                // skipped. One with a blank or "<NONE>" alignment passes only if
                                // non-alignment objects are included.
                                if (quantityTakeoffObjectData.EntityManagerData.ApplicationName == "PELTELINEntityManager")
                                {
                                    if (paletteData.IncludeEntityManagerObjects)
                                    {
                                        if (quantityTakeoffObjectData.EntityManagerData.AlignmentName != baselineAlignment?.Name)
                                        {
                                            if (!string.IsNullOrWhiteSpace(quantityTakeoffObjectData.EntityManagerData.AlignmentName) && quantityTakeoffObjectData.EntityManagerData.AlignmentName.ToUpper() != "<NONE>") { continue; }
                                            if (!paletteData.IncludeNonAlignmentAssociatedObjects) { continue; }
                                        }
                                    }
                                    else
                                    {
                                        // With entity manager objects excluded, an object can pass
                                        // only if its alignment is blank or "<NONE>", and only
                                        // when non-alignment objects are included.
                                        if (!string.IsNullOrWhiteSpace(quantityTakeoffObjectData.EntityManagerData.AlignmentName) && quantityTakeoffObjectData.EntityManagerData.AlignmentName.ToUpper() != "<NONE>") { continue; }
                                        if (!paletteData.IncludeNonAlignmentAssociatedObjects) { continue; }
                                    }
                                }
                                else
                                {
                                    // Drainage objects are matched through the reflected
                                    // RefAlignmentName property; a type without that property
                                    // counts as on no alignment.
                                    if (paletteData.IncludeDrainageObjects)
                                    {
                                        Autodesk.Civil.DatabaseServices.Entity civilModelObject = acadObj as Autodesk.Civil.DatabaseServices.Entity;
                                        if (civilModelObject != null)
                                        {
                                            if (Convert.ToString(civilModelObject.GetType().GetProperty("RefAlignmentName")?.GetValue(civilModelObject)) != baselineAlignment?.Name)
                                            {
                                                // A civil entity on another alignment is skipped
                                                // only when its entity alignment name is blank and
                                                // non-alignment objects are excluded; an entity with
                                                // a non-blank name is kept.
                                                if (string.IsNullOrWhiteSpace(quantityTakeoffObjectData.EntityManagerData.AlignmentName) && !paletteData.IncludeNonAlignmentAssociatedObjects) { continue; }
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrWhiteSpace(quantityTakeoffObjectData.EntityManagerData.AlignmentName) && !paletteData.IncludeNonAlignmentAssociatedObjects) { continue; }
                                        }
                                    }
                                    else
                                    {
                                        // With drainage objects excluded, an object passes only if
                                        // it has no entity alignment name and non-alignment
                                        // objects are included. Pipes and structures are still
                                        // dropped by their upper-cased runtime type name.
                                        if (!string.IsNullOrWhiteSpace(quantityTakeoffObjectData.EntityManagerData.AlignmentName) || !paletteData.IncludeNonAlignmentAssociatedObjects) { continue; }

                                        string objClass = quantityTakeoffObjectData.ObjectTypeName.ToUpper();
                                        if (objClass == "STRUCTURE" || objClass == "PIPE") { continue; }
                                    }
                                }

                                // Loaded only after the object has passed the alignment and type
                                // filters.
                                QuantityTakeoffObjectDataLoader.LoadGeometryData(acadObj, quantityTakeoffObjectData);

                                #region Adhoc Report Station and Offset verification

                                //If the is the Adhoc Report, verify the Station and Offset values
                                if (outputType == "AdhocReport")
                                {
                                    double station = 0;
                                    double offset = 0;

                                    // An object with no data points skips the range check and is
                                    // kept.
                                    if (quantityTakeoffObjectData.DataPoints.Count > 0)
                                    {
                                        bool isWithinStationOffsetRange = true;

                                        // Every data point must fall inside the range; the first
                                        // point outside it ends the loop and drops the object.
                                        foreach (Point3d dataPoint in quantityTakeoffObjectData.DataPoints)
                                        {
                                            try
                                            {
                                                //Convert each Data Point from Northing and Easting to Station and Offset
                                                //and ensure it is within the users selected Starting and Ending Station and Offset range.
                                                baselineAlignment.StationOffset(dataPoint.X, dataPoint.Y, ref station, ref offset);

                                                // Rounded to two places before the comparison, so
                                                // 1234.567 becomes 1234.57 and is tested against the
                                                // chosen start and end stations, both inclusive.
                                                station = Math.Round(station, 2);
                                                if (station < startingStation || station > endingStation)
                                                {
                                                    isWithinStationOffsetRange = false;
                                                    break;
                                                }

                                                offset = Math.Round(offset, 2);
                                                // OffsetLeft is negated, so left offsets are
                                                // compared as negatives. With OffsetLeft 10 and
                                                // OffsetRight 15 the allowed range is -10 to 15, so
                                                // an offset of -12.30 drops the object.
                                                if (offset < offsetLeft * -1 || offset > offsetRight)
                                                {
                                                    isWithinStationOffsetRange = false;
                                                    break;
                                                }
                                            }
                                            catch (System.Exception)
                                            {
                                                // Any point the alignment cannot convert drops the
                                                // object. This includes every point when no baseline
                                                // alignment was found, because calling StationOffset
                                                // on null throws.
                                                isWithinStationOffsetRange = false;
                                                break;
                                            }

                                        }

                                        if (!isWithinStationOffsetRange) continue;
                                    }
                                }

                                #endregion

                                // Summary tables and ad hoc reports fill the station and offset
                                // extents through different loaders; other output types load
                                // neither.
                                if (outputType == "SummaryTable")
                                {
                                    QuantityTakeoffObjectDataLoader.LoadMinMaxStationAndOffset(baselineAlignment, quantityTakeoffObjectData);
                                }
                                else if (outputType == "AdhocReport")
                                {
                                    QuantityTakeoffObjectDataLoader.LoadMinMaxStationAndOffsetAbs(baselineAlignment, quantityTakeoffObjectData);
                                }

                                // Pay item and formula parameter xdata are read before the pay
                                // item definitions are loaded and the overrides applied.
                                QuantityTakeoffObjectDataLoader.LoadEntityPayItemXData(acadObj, quantityTakeoffObjectData.PayItemXData);
                                QuantityTakeoffObjectDataLoader.LoadPayItemFormulaParametersXData(acadObj, quantityTakeoffObjectData.FormulaParameterXData);

                                // A true result means the pay item file could not be loaded. The
                                // error is logged and the loop stops, leaving only the objects
                                // added so far.
                                if (PayItemXmlDataLoader.LoadPayItemData(quantityTakeoffObjectData, selectedPayItemIds, aecMergeFilePath))
                                {
                                    PELTELIN.CADD.Common.Utilities.WriteToLogFile(LogFilePath, "Unable to Load Pay Item XML File, Aborting Quantity Calculation", null);
                                    ErrorsFound = true;
                                    break;
                                }

                                // Objects that end up with no pay items after loading are not
                                // added to the result.
                                if (quantityTakeoffObjectData.PayItemDataList.Count > 0)
                                {
                                    // Overrides must come first, because ComputePayItemQuantities
                                    // substitutes the values they write. The object is added even
                                    // if quantity computation fails part way, since that method
                                    // catches its own errors.
                                    ApplyFormulaParameterOverrides(quantityTakeoffObjectData);
                                    ComputePayItemQuantities(quantityTakeoffObjectData);
                                    quantityTakeoffData.QuantityTakeoffObjectsList.Add(quantityTakeoffObjectData);
                                }
                            }

                        tr.Abort();
                    }
                }

                acDoc.TransactionManager.FlushGraphics();
            }
            catch (adsk_exc ex)
            {
                // Any error ends the run with a message box; objects added to quantityTakeoffData
                // before the failure stay in it.
                MessageBox.Show("Unexpected AutoCAD Exception!\n\nException Message: " + ex.Message, "ComputeQuantityTakeoff", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Unexpected System Exception!\n\nException Message: " + ex.Message, "ComputeQuantityTakeoff", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Scans the object's formula parameter xdata once per pay item and copies each override
        /// value into the matching field of that item's compute data. The list is read as a pay
        /// item id string, a 16-bit count, then that many pairs of a type string and a real value.
        /// For example ID, 2, "QF", 1.5, "DAYS", 3 sets QuantityFactor to "1.5" and Days to "3",
        /// then stops.
        /// </summary>
        internal static void ApplyFormulaParameterOverrides(QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            foreach (PayItemData payItemData in quantityTakeoffObjectData.PayItemDataList)
            {
                string payItemId = payItemData.PayItemId;
                string paramType = "";
                int paramCount = 0;
                bool paramFound = false;

                foreach (TypedValue tv in quantityTakeoffObjectData.FormulaParameterXData.FormulaParametersList)
                {
                    // Type codes are compared as text: 1000 is a string, 1070 a 16-bit integer and
                    // 1040 a real value.
                    if (tv.TypeCode.ToString() == "1000")
                    {
                        // Once the pay item's id has been seen, paramFound stays true for the rest
                        // of the scan.
                        if (tv.Value.ToString() == payItemId) { paramFound = true; }
                        if (paramFound == true)
                        {
                            // The id string itself arrives while the count is still zero, so it is
                            // not taken as a parameter type.
                            if (paramCount > 0)
                            {
                                paramType = tv.Value.ToString().ToUpper();
                            }
                        }
                    }
                    else if (tv.TypeCode.ToString() == "1070")
                    {
                        if (paramFound == true)
                        {
                            // The count gives how many values follow for this pay item.
                            paramCount = Convert.ToInt32(tv.Value.ToString());
                        }
                    }
                    else if (tv.TypeCode.ToString() == "1040")
                    {
                        if (paramFound == true)
                        {
                            string paramValue = tv.Value.ToString();

                            // A type equal to the pay item's unit of measure overrides its fixed
                            // quantity. Types not listed here are ignored but still use up one of
                            // the counted values.
                            if (paramType == payItemData.ComputeMethodData.UnitOfMeasure) { payItemData.ComputeMethodData.QuantityValue = paramValue; }
                            else if (paramType == "QF") { payItemData.ComputeMethodData.QuantityFactor = paramValue; }
                            else if (paramType == "ADDQTY") { payItemData.ComputeMethodData.AddQty = paramValue; }
                            else if (paramType == "DAYS") { payItemData.ComputeMethodData.Days = paramValue; }
                            else if (paramType == "LAYERS") { payItemData.ComputeMethodData.Layers = paramValue; }
                            else if (paramType == "POUNDS") { payItemData.ComputeMethodData.Pounds = paramValue; }
                            else if (paramType == "RATE") { payItemData.ComputeMethodData.Rate = paramValue; }
                            else if (paramType == "SKIP") { payItemData.ComputeMethodData.Skip = paramValue; }
                            else if (paramType == "SLOPE") { payItemData.ComputeMethodData.Slope = paramValue; }
                            else if (paramType == "STRIPE") { payItemData.ComputeMethodData.Stripe = paramValue; }
                            else if (paramType == "THICKNESS") { payItemData.ComputeMethodData.Thickness = paramValue; }
                            else if (paramType == "WEIGHT") { payItemData.ComputeMethodData.Weight = paramValue; }

                            paramCount--;
                            // Stopping at zero keeps parameters that belong to pay items later in
                            // the list from being applied to this one. If no count was read, the
                            // first value drives the count below zero and ends the scan.
                            if (paramCount <= 0) { break; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes each pay item's quantity either from a fixed quantity value or by evaluating
        /// its formula with NCalc, using the parameter values that ApplyFormulaParameterOverrides
        /// filled in.
        /// </summary>
        internal static void ComputePayItemQuantities(QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            try
            {
                foreach (PayItemData payItemData in quantityTakeoffObjectData.PayItemDataList)
                {
                    // A pay item without a compute method is reported through
                    // EventViewerMessageList and skipped.
                    if (string.IsNullOrWhiteSpace(payItemData.ComputeMethodData.ComputeMethod))
                    {
                        var eventViewerData = new EventViewerData(Autodesk.AECC.Interop.Land.AeccEventMessageType.aeccEventMessageError);
                        eventViewerData.Message = "Pay Item \"" + payItemData.PayItemId + "\" does Not have a valid Compute Method!";
                        EventViewerMessageList.Add(eventViewerData);

                        continue;
                    }

                    // The compute method is split on commas: part 1 is the fixed quantity text and
                    // part 2 the formula with any trailing ')' removed. Only the text between the
                    // second and third commas forms the formula.
                    string[] computeMethodParts = payItemData.ComputeMethodData.ComputeMethod.Split(',');
                    string quantityValue = computeMethodParts[1];
                    string payItemComputeMethod = computeMethodParts[2].TrimEnd(')');

                    // A positive quantity value takes precedence over the formula: a value of 12
                    // with a factor of 1.5 gives 18. Both branches overwrite ComputeMethod, so
                    // this method needs the original comma-separated text and can run only once
                    // per object.
                    if (Convert.ToDouble(payItemData.ComputeMethodData.QuantityValue) > 0)
                    {
                        payItemData.ComputeMethodData.ComputeMethod = quantityValue;
                        payItemData.ComputedQuantity = Convert.ToDouble(payItemData.ComputeMethodData.QuantityValue) * Convert.ToDouble(payItemData.ComputeMethodData.QuantityFactor);
                    }
                    else
                    {
                        payItemData.ComputeMethodData.ComputeMethod = payItemComputeMethod;

                        // Placeholders are replaced with plain text before evaluation. For example
                        // ELEMENT_AREA*THICKNESS*QF with area 120, thickness 0.5 and factor 1
                        // becomes 120*0.5*1, which evaluates to 60. SQRT is renamed to Sqrt, the
                        // function name NCalc recognizes.
                        Expression e = new Expression(payItemComputeMethod.Replace("ELEMENT_AREA", quantityTakeoffObjectData.Area.ToString())
                                                                          .Replace("ELEMENT_COUNT", quantityTakeoffObjectData.Count.ToString())
                                                                          .Replace("ELEMENT_LENGTH", quantityTakeoffObjectData.Length.ToString())

                                                                          .Replace("ADDQTY", payItemData.ComputeMethodData.AddQty)
                                                                          .Replace("DAYS", payItemData.ComputeMethodData.Days)
                                                                          .Replace("LAYERS", payItemData.ComputeMethodData.Layers)
                                                                          .Replace("POUNDS", payItemData.ComputeMethodData.Pounds)
                                                                          .Replace("RATE", payItemData.ComputeMethodData.Rate)
                                                                          .Replace("SKIP", payItemData.ComputeMethodData.Skip)
                                                                          .Replace("SLOPE", payItemData.ComputeMethodData.Slope)
                                                                          .Replace("STRIPE", payItemData.ComputeMethodData.Stripe)
                                                                          .Replace("THICKNESS", payItemData.ComputeMethodData.Thickness)
                                                                          .Replace("WEIGHT", payItemData.ComputeMethodData.Weight)

                                                                          .Replace("QF", payItemData.ComputeMethodData.QuantityFactor)
                                                                          .Replace("SQRT", "Sqrt"));

                        // Evaluate returns an object, converted to double here. A formula that
                        // does not parse, or still contains a name that was not replaced, throws
                        // and lands in the catch below.
                        payItemData.ComputedQuantity = Convert.ToDouble(e.Evaluate());
                    }
                }
            }
            catch (System.Exception ex)
            {
                // One failure ends the loop for this object, so the pay items after it are not
                // computed. The message names the object so it can be found in the drawing.
                MessageBox.Show("Unable to Compute Pay Item Quantities!\n\nMessage: " + ex.Message
                    + "\n\nObject Name: " + quantityTakeoffObjectData.ObjectName
                    + "\nObject Type: " + quantityTakeoffObjectData.ObjectTypeName
                    + "\nObject Handle: " + quantityTakeoffObjectData.ObjectHandle,
                    "ComputePayItemQuantities", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
