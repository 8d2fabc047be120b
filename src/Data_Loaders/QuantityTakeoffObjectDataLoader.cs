/*
 * Reads one drawing object into a QuantityTakeoffObjectData in stages. Three XData readers copy
 * the raw PELTELIN application groups. LoadGeometryData gathers the points and measures that its
 * object type allows. The two station loaders then project those points onto an alignment. The
 * station loaders read DataPoints, so geometry must be loaded first; with no points, every station
 * and offset stays zero. Every reader appends to its list, so calling one twice on the same object
 * duplicates its entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GalviVio.Data_Classes;

namespace GalviVio.Data_Loaders
{
    /// <summary>
    /// Fills a QuantityTakeoffObjectData from a drawing object's XData and geometry.
    /// </summary>
    internal static class QuantityTakeoffObjectDataLoader
    {
        /// <summary>
        /// Keeps the whole group, including the leading 1001 application name that
        /// EntityManagerDataLoader later reads.
        /// </summary>
        internal static void LoadEntityManagerXData(DBObject acadObj, EntityManagerXData entityManagerXData)
        {
            entityManagerXData.XDataList.AddRange(GetXData(acadObj, "PELTELINEntityManager"));
        }

        internal static void LoadEntityPayItemXData(DBObject acadObj, PayItemXData payItemXData)
        {
            // Only the 1000 string values become pay item ids; the 1001 application name and
            // values with any other code are dropped.
            payItemXData.PayItemIdsList.AddRange(GetXData(acadObj, "PELTELINPayItems").Where(tv => tv.TypeCode == 1000).Select(tv => tv.Value.ToString()));
        }

        internal static void LoadPayItemFormulaParametersXData(DBObject acadObj, FormulaParameterXData formulaParameterXData)
        {
            formulaParameterXData.FormulaParametersList.AddRange(GetXData(acadObj, "PELTELINFormulaParameters"));
        }

        /// <summary>
        /// Data points, length, area (closed polylines only) and name of the object; every object
        /// counts as one.
        /// </summary>
        internal static void LoadGeometryData(DBObject acadObj, QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            // Set before the type checks, so an object of any other type still counts as one but
            // gets no points, length or name.
            quantityTakeoffObjectData.Count = 1;

            if (acadObj is Polyline polyline)
            {
                for (int i = 0; i < polyline.NumberOfVertices; i++)
                {
                    quantityTakeoffObjectData.DataPoints.Add(polyline.GetPoint3dAt(i));
                }
                quantityTakeoffObjectData.Length = polyline.Length;
                // An open polyline keeps Area at 0.
                if (polyline.Closed) { quantityTakeoffObjectData.Area = polyline.Area; }
            }
            else if (acadObj is BlockReference blockReference)
            {
                quantityTakeoffObjectData.ObjectName = blockReference.Name;
                // A block or structure gives a single point, so its min and max station come out
                // equal.
                quantityTakeoffObjectData.DataPoints.Add(blockReference.Position);
            }
            else if (acadObj is Structure structure)
            {
                quantityTakeoffObjectData.ObjectName = structure.Name;
                quantityTakeoffObjectData.DataPoints.Add(structure.Position);
            }
            else if (acadObj is Pipe pipe)
            {
                quantityTakeoffObjectData.ObjectName = pipe.Name;
                // Both ends are data points, so the min and max station span the pipe whichever
                // end lies upstation. The length below is the plan distance, for example start
                // (0,0,10) and end (30,40,0) give 50.
                quantityTakeoffObjectData.DataPoints.Add(pipe.StartPoint);
                quantityTakeoffObjectData.DataPoints.Add(pipe.EndPoint);
                // 2D length: the pipe's plan length, whatever its slope.
                quantityTakeoffObjectData.Length = Math.Sqrt(Math.Pow(pipe.EndPoint.X - pipe.StartPoint.X, 2) + Math.Pow(pipe.EndPoint.Y - pipe.StartPoint.Y, 2));
            }
        }

        /// <summary>
        /// Lowest and highest station and offset of the data points, offsets signed (left
        /// negative). Stays zero without an alignment.
        /// </summary>
        internal static void LoadMinMaxStationAndOffset(Alignment alignment, QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            List<double[]> stationOffsets = GetStationOffsets(alignment, quantityTakeoffObjectData);
            // An empty list (no alignment, or no point projects) returns here and leaves the four
            // values as they were, zero on a fresh object.
            if (stationOffsets.Count == 0) return;

            quantityTakeoffObjectData.MinStation = stationOffsets.Min(so => so[0]);
            quantityTakeoffObjectData.MaxStation = stationOffsets.Max(so => so[0]);
            // Offsets keep their sign: points at -12 and 8 give MinOffset -12 and MaxOffset 8, and
            // points at 5 and 20 give 5 to 20.
            quantityTakeoffObjectData.MinOffset = stationOffsets.Min(so => so[1]);
            quantityTakeoffObjectData.MaxOffset = stationOffsets.Max(so => so[1]);
        }

        /// <summary>
        /// Same stations, but MinOffset and MaxOffset are the offsets nearest to and farthest from
        /// the alignment, with their signs.
        /// </summary>
        internal static void LoadMinMaxStationAndOffsetAbs(Alignment alignment, QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            List<double[]> stationOffsets = GetStationOffsets(alignment, quantityTakeoffObjectData);
            if (stationOffsets.Count == 0) return;

            // Orders points by distance from the alignment, ignoring side. For offsets -12, 3 and
            // 8 the first is 3 and the last is -12, so MinOffset is 3 and MaxOffset is -12.
            // OrderBy is stable, so among points at equal distance the earlier point sorts first.
            List<double[]> byDistance = stationOffsets.OrderBy(so => Math.Abs(so[1])).ToList();
            quantityTakeoffObjectData.MinStation = stationOffsets.Min(so => so[0]);
            quantityTakeoffObjectData.MaxStation = stationOffsets.Max(so => so[0]);
            quantityTakeoffObjectData.MinOffset = byDistance.First()[1];
            quantityTakeoffObjectData.MaxOffset = byDistance.Last()[1];
        }

        /// <summary>
        /// Station and offset of each data point; a point with no perpendicular on the alignment
        /// is left out.
        /// </summary>
        private static List<double[]> GetStationOffsets(Alignment alignment, QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            List<double[]> stationOffsets = new List<double[]>();
            // With no alignment nothing is projected, and the empty list makes both callers return
            // early.
            if (alignment == null) return stationOffsets;

            foreach (Point3d dataPoint in quantityTakeoffObjectData.DataPoints)
            {
                double station = 0;
                double offset = 0;
                try
                {
                    // Only X and Y are passed, so a point's elevation never changes its station or
                    // offset.
                    alignment.StationOffset(dataPoint.X, dataPoint.Y, ref station, ref offset);
                    // Reached only if StationOffset did not throw. A point it rejects with an
                    // AutoCAD runtime exception is dropped by the empty catch below. Other
                    // exception types still propagate to the caller.
                    stationOffsets.Add(new[] { station, offset });
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                }
            }
            return stationOffsets;
        }

        private static List<TypedValue> GetXData(DBObject acadObj, string applicationName)
        {
            ResultBuffer resultBuffer = acadObj.GetXDataForApplication(applicationName);
            // An object without XData for that application yields an empty list, so each reader
            // can AddRange without a null check.
            return resultBuffer == null ? new List<TypedValue>() : resultBuffer.Cast<TypedValue>().ToList();
        }
    }
}
