/*
 * Links the palettes to the takeoff computation. GetObjectIdsWithPayItemData finds the entities
 * tagged with pay items. RunQuantityTakeoff runs one computation into a fresh QuantityTakeoffData,
 * then CreateSummaryTableDataList flattens it into SummaryTableData rows. The static
 * EventViewerMessageList is read right after each computation, so whatever it holds then goes to
 * the event viewer. Stations and offsets stay raw numbers until they are turned into report text
 * in the rows.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using GalviVio.Data_Classes;
using PELTELIN.CADD.Reports;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GalviVio
{
    public partial class GalviVio
    {
        /// <summary>
        /// Entities with PELTELINPayItems XData in model space and, when includeXrefFiles is set,
        /// in the block definitions of xrefs.
        /// </summary>
        internal static ObjectIdCollection GetObjectIdsWithPayItemData(bool includeXrefFiles)
        {
            ObjectIdCollection objectIds = new ObjectIdCollection();
            // Always reads the active document's database, so the result depends on which drawing
            // is current.
            Database acCurDb = Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = (BlockTable)tr.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId blockTableRecordId in blockTable)
                {
                    BlockTableRecord blockTableRecord = (BlockTableRecord)tr.GetObject(blockTableRecordId, OpenMode.ForRead);
                    // Every layout record is scanned, paper space layouts included. Xref block
                    // definitions are scanned only when includeXrefFiles is set, and ordinary
                    // block definitions never are.
                    if (!blockTableRecord.IsLayout && !(includeXrefFiles && blockTableRecord.IsFromExternalReference)) continue;

                    foreach (ObjectId entityId in blockTableRecord)
                    {
                        // An entity counts as soon as it has any PELTELINPayItems XData, even a
                        // group with no pay item ids.
                        if (tr.GetObject(entityId, OpenMode.ForRead).GetXDataForApplication("PELTELINPayItems") != null) { objectIds.Add(entityId); }
                    }
                }
                // Nothing was opened for write, so committing changes nothing in the drawing.
                tr.Commit();
            }

            return objectIds;
        }

        /// <summary>
        /// Runs ComputeQuantityTakeoff, writes its EventViewerMessageList to the event viewer and
        /// returns its report rows.
        /// </summary>
        internal static List<SummaryTableData> RunQuantityTakeoff(PaletteData paletteData, string outputType, List<string> selectedPayItemIds, string aecMergeFilePath)
        {
            QuantityTakeoffData quantityTakeoffData = new QuantityTakeoffData();
            // The fresh QuantityTakeoffData passed here is the one read at the end, so the rows
            // come only from this run.
            ComputeQuantityTakeoff(paletteData, quantityTakeoffData, outputType, selectedPayItemIds, aecMergeFilePath);

            foreach (EventViewerData eventViewerData in EventViewerMessageList)
            {
                Utilities.WriteToAutoCADEventViewer(eventViewerData.MessageType, eventViewerData.Message);
            }

            return CreateSummaryTableDataList(quantityTakeoffData);
        }

        /// <summary>
        /// One report row per object and pay item.
        /// </summary>
        internal static List<SummaryTableData> CreateSummaryTableDataList(QuantityTakeoffData quantityTakeoffData)
        {
            List<SummaryTableData> summaryTableDataList = new List<SummaryTableData>();

            foreach (QuantityTakeoffObjectData quantityTakeoffObjectData in quantityTakeoffData.QuantityTakeoffObjectsList)
            {
                foreach (PayItemData payItemData in quantityTakeoffObjectData.PayItemDataList)
                {
                    // An object with no pay items adds no rows; one with three pay items adds
                    // three rows sharing the same stations and side. Side joins the two formatted
                    // offsets with " - ", and QuantityP always shows two decimals, so 3.5 becomes
                    // "3.50".
                    summaryTableDataList.Add(new SummaryTableData
                    {
                        PayItemNumber = payItemData.PayItemId,
                        PayItemDescription = payItemData.Description,
                        BeginStation = Utilities.ConvertStationToReportFormat(quantityTakeoffObjectData.MinStation),
                        EndStation = Utilities.ConvertStationToReportFormat(quantityTakeoffObjectData.MaxStation),
                        Side = Utilities.ConvertDoubleToOffsetFormat(quantityTakeoffObjectData.MinOffset) + " - " + Utilities.ConvertDoubleToOffsetFormat(quantityTakeoffObjectData.MaxOffset),
                        UnitOfMeasure = payItemData.ComputeMethodData.UnitOfMeasure,
                        QuantityP = payItemData.ComputedQuantity.ToString("0.00")
                    });
                }
            }

            return summaryTableDataList;
        }
    }
}
