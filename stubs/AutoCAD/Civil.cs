// Stand-in for the Civil 3D API (Autodesk.Civil.*), not Civil 3D itself: the members GalviVio calls.
// An alignment is a polyline through its points.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil
{
    /// <summary>Holds the namespace that GalviVio imports.</summary>
    internal static class NamespaceMarker { }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    /// <summary>Holds the namespace that GalviVio imports.</summary>
    internal static class NamespaceMarker { }
}

namespace Autodesk.Civil.ApplicationServices
{
    public class CivilApplication
    {
        public static CivilDocument ActiveDocument
        {
            get { return new CivilDocument(AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database); }
        }
    }

    public class CivilDocument
    {
        readonly Database _database;
        internal CivilDocument(Database database) { _database = database; }

        /// <summary>
        /// IdsOf scans every object read from the drawing file, including entities listed under an
        /// Xref element, so alignments inside an xref are returned here. In AutoCAD an xref's
        /// objects live in their own database and are not among the host drawing's alignment ids.
        /// </summary>
        public ObjectIdCollection GetAlignmentIds() { return IdsOf<DatabaseServices.Alignment>(); }
        public ObjectIdCollection GetViewFrameGroupIds() { return IdsOf<DatabaseServices.ViewFrameGroup>(); }

        ObjectIdCollection IdsOf<T>()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            ids.AddRange(_database.Objects.OfType<T>().Cast<DBObject>().Select(o => o.ObjectId));
            return ids;
        }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class Entity : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public string Name { get; internal set; }
    }

    public class Alignment : Entity
    {
        internal List<Point3d> Points = new List<Point3d>();
        public double StartingStation { get; internal set; }

        public double EndingStation
        {
            get { return StartingStation + Points.Zip(Points.Skip(1), (a, b) => a.DistanceTo(b)).Sum(); }
        }

        /// <summary>
        /// Station of the nearest perpendicular foot on the alignment and the distance to it,
        /// positive right of the direction of travel; throws when the point has no foot.
        /// </summary>
        public void StationOffset(double easting, double northing, ref double station, ref double offset)
        {
            bool found = false;
            double distanceAlong = 0;
            for (int i = 1; i < Points.Count; i++)
            {
                double dx = Points[i].X - Points[i - 1].X, dy = Points[i].Y - Points[i - 1].Y;
                double length = Math.Sqrt(dx * dx + dy * dy);
                double along = ((easting - Points[i - 1].X) * dx + (northing - Points[i - 1].Y) * dy) / length;
                double right = ((easting - Points[i - 1].X) * dy - (northing - Points[i - 1].Y) * dx) / length;
                if (along >= 0 && along <= length && (!found || Math.Abs(right) < Math.Abs(offset)))
                {
                    found = true;
                    station = StartingStation + distanceAlong + along;
                    offset = right;
                }
                distanceAlong += length;
            }
            if (!found) throw new Autodesk.AutoCAD.Runtime.Exception("The point is not on the alignment " + Name);
        }
    }

    public class Pipe : Entity
    {
        public string RefAlignmentName { get; internal set; }
        public Point3d StartPoint { get; internal set; }
        public Point3d EndPoint { get; internal set; }
    }

    public class Structure : Entity
    {
        public string RefAlignmentName { get; internal set; }
        public Point3d Position { get; internal set; }
    }

    public class ViewFrameGroup : Entity
    {
        internal readonly ObjectIdCollection ViewFrameIds = new ObjectIdCollection();
        public ObjectId AlignmentId { get; internal set; }
        public ObjectIdCollection GetViewFrameIds() { return ViewFrameIds; }
    }

    public class ViewFrame : Entity
    {
        public double StartStation { get; internal set; }
        public double EndStation { get; internal set; }
    }
}
