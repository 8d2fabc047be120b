// Stand-in for the AutoCAD API (Autodesk.AutoCAD.DatabaseServices), not AutoCAD itself: the members
// GalviVio calls, over objects read from a drawing file (DrawingFile.cs). Transactions open the
// objects themselves and keep no undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public struct ObjectId
    {
        internal DBObject Object;
        internal ObjectId(DBObject dbObject) { Object = dbObject; }
    }

    public class ObjectIdCollection : List<ObjectId> { }

    public struct TypedValue
    {
        public TypedValue(short typeCode, object value) { TypeCode = typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : IEnumerable
    {
        internal readonly List<TypedValue> Values = new List<TypedValue>();
        public IEnumerator GetEnumerator() { return Values.GetEnumerator(); }
    }

    public class DBObject
    {
        internal readonly List<ResultBuffer> XData = new List<ResultBuffer>();
        public ObjectId ObjectId { get { return new ObjectId(this); } }
        public long Handle { get; internal set; }

        /// <summary>The object's XData for one application: the 1001 application name, then its values; null when it has none.</summary>
        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            return XData.FirstOrDefault(rb => (string)rb.Values[0].Value == applicationName);
        }
    }

    public class Entity : DBObject { }

    public class Polyline : Entity
    {
        internal readonly List<Point3d> Vertices = new List<Point3d>();
        public bool Closed { get; internal set; }
        public int NumberOfVertices { get { return Vertices.Count; } }
        public Point3d GetPoint3dAt(int index) { return Vertices[index]; }

        public double Length
        {
            get
            {
                double length = 0;
                for (int i = 1; i < Vertices.Count; i++) length += Vertices[i - 1].DistanceTo(Vertices[i]);
                return Closed && Vertices.Count > 2 ? length + Vertices.Last().DistanceTo(Vertices[0]) : length;
            }
        }

        /// <summary>Shoelace area of the vertices, as if closed.</summary>
        public double Area
        {
            get
            {
                double twiceArea = 0;
                for (int i = 0; i < Vertices.Count; i++)
                {
                    Point3d a = Vertices[i], b = Vertices[(i + 1) % Vertices.Count];
                    twiceArea += a.X * b.Y - b.X * a.Y;
                }
                return Math.Abs(twiceArea) / 2;
            }
        }
    }

    public class BlockReference : Entity
    {
        public string Name { get; internal set; }
        public Point3d Position { get; internal set; }
    }

    public class BlockTable : DBObject, IEnumerable
    {
        internal readonly ObjectIdCollection Records = new ObjectIdCollection();
        public IEnumerator GetEnumerator() { return Records.GetEnumerator(); }
    }

    public class BlockTableRecord : DBObject, IEnumerable
    {
        internal readonly ObjectIdCollection Entities = new ObjectIdCollection();
        public string Name { get; internal set; }
        public bool IsLayout { get; internal set; }
        public bool IsFromExternalReference { get; internal set; }
        public IEnumerator GetEnumerator() { return Entities.GetEnumerator(); }
    }

    public class Database
    {
        /// <summary>Every object of the drawing, in file order; handles follow that order.</summary>
        internal readonly List<DBObject> Objects = new List<DBObject>();
        internal readonly BlockTable BlockTable = new BlockTable();

        internal Database() { Add(BlockTable); }

        public ObjectId BlockTableId { get { return BlockTable.ObjectId; } }
        public TransactionManager TransactionManager { get; } = new TransactionManager();

        internal T Add<T>(T dbObject) where T : DBObject
        {
            Objects.Add(dbObject);
            dbObject.Handle = Objects.Count;
            return dbObject;
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() { return new Transaction(); }

        /// <summary>There is no graphics screen to update.</summary>
        public void FlushGraphics() { }
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) { return id.Object; }

        /// <summary>Changes are made on the objects themselves, so there is nothing to write or roll back.</summary>
        public void Commit() { }
        public void Abort() { }
        public void Dispose() { }
    }
}
