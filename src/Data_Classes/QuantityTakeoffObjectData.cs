/*
 * Gathers what a takeoff knows about one drawing object, filled by several loaders that depend on
 * each other's output. The XData holders must be filled before EntityManagerDataLoader and
 * LoadPayItemData read them, and DataPoints before either station loader projects them onto an
 * alignment.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GalviVio.Data_Classes
{
    /// <summary>
    /// One tagged drawing object in a takeoff: its XData, geometry, stations and offsets on the
    /// baseline alignment, and its pay items.
    /// </summary>
    public class QuantityTakeoffObjectData
    {
        /// <summary>
        /// Every holder and list starts empty rather than null, so the loaders can AddRange into
        /// them and report loops can walk objects that carry no XData.
        /// </summary>
        public QuantityTakeoffObjectData()
        {
            EntityManagerXData = new EntityManagerXData();
            EntityManagerData = new EntityManagerData();
            PayItemXData = new PayItemXData();
            FormulaParameterXData = new FormulaParameterXData();
            DataPoints = new List<Point3d>();
            PayItemDataList = new List<PayItemData>();
        }

        public ObjectId ObjectId { get; set; }
        public Type ObjectType { get; set; }
        public string ObjectTypeName { get; set; }
        public string ObjectHandle { get; set; }
        public string ObjectName { get; set; }

        public EntityManagerXData EntityManagerXData { get; set; }
        public EntityManagerData EntityManagerData { get; set; }
        public PayItemXData PayItemXData { get; set; }
        public FormulaParameterXData FormulaParameterXData { get; set; }

        public List<Point3d> DataPoints { get; set; }
        public double Length { get; set; }
        public double Area { get; set; }
        /// <summary>
        /// LoadGeometryData sets this to 1 for every object, whatever its type.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// These four stay zero until a station loader finds a point that projects onto the
        /// alignment. The meaning of MinOffset and MaxOffset (signed extremes, or nearest and
        /// farthest) depends on which loader ran.
        /// </summary>
        public double MinStation { get; set; }
        public double MaxStation { get; set; }
        public double MinOffset { get; set; }
        public double MaxOffset { get; set; }

        public List<PayItemData> PayItemDataList { get; set; }
    }
}
