// Part of the AutoCAD stand-in: reads the XML drawing file that stands in for a DWG (see the README).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    static class DrawingFile
    {
        internal static Database Read(string fileName)
        {
            Database database = new Database();
            // Only a model space record is made, with no paper space, while an AutoCAD drawing
            // always also has a paper space block.
            BlockTableRecord modelSpace = AddRecord(database, "*Model_Space");
            modelSpace.IsLayout = true;

            foreach (XElement element in XDocument.Load(fileName).Root.Elements())
            {
                if (element.Name == "Xref")
                {
                    BlockTableRecord xref = AddRecord(database, (string)element.Attribute("Name"));
                    xref.IsFromExternalReference = true;
                    foreach (XElement child in element.Elements()) xref.Entities.Add(ReadEntity(database, child).ObjectId);
                }
                else if (element.Name == "ViewFrameGroup")
                {
                    ViewFrameGroup group = database.Add(new ViewFrameGroup { Name = (string)element.Attribute("Name") });
                    group.AlignmentId = database.Objects.OfType<Alignment>().First(a => a.Name == (string)element.Attribute("Alignment")).ObjectId;
                    foreach (XElement frame in element.Elements("ViewFrame"))
                    {
                        group.ViewFrameIds.Add(database.Add(new ViewFrame { Name = (string)frame.Attribute("Name"), StartStation = (double)frame.Attribute("StartStation"), EndStation = (double)frame.Attribute("EndStation") }).ObjectId);
                    }
                }
                else
                {
                    modelSpace.Entities.Add(ReadEntity(database, element).ObjectId);
                }
            }
            return database;
        }

        static BlockTableRecord AddRecord(Database database, string name)
        {
            BlockTableRecord record = database.Add(new BlockTableRecord { Name = name });
            database.BlockTable.Records.Add(record.ObjectId);
            return record;
        }

        static DBObject ReadEntity(Database database, XElement element)
        {
            string name = (string)element.Attribute("Name");
            string refAlignmentName = (string)element.Attribute("RefAlignmentName");
            DBObject entity;
            switch (element.Name.LocalName)
            {
                case "Alignment":
                    entity = new Alignment { Name = name, StartingStation = (double)element.Attribute("StartingStation"), Points = Points(element, "Points") };
                    break;
                case "Polyline":
                    Polyline polyline = new Polyline { Closed = (bool?)element.Attribute("Closed") ?? false };
                    polyline.Vertices.AddRange(Points(element, "Points"));
                    entity = polyline;
                    break;
                case "BlockReference":
                    entity = new BlockReference { Name = name, Position = Points(element, "Position")[0] };
                    break;
                case "Pipe":
                    entity = new Pipe { Name = name, RefAlignmentName = refAlignmentName, StartPoint = Points(element, "StartPoint")[0], EndPoint = Points(element, "EndPoint")[0] };
                    break;
                case "Structure":
                    entity = new Structure { Name = name, RefAlignmentName = refAlignmentName, Position = Points(element, "Position")[0] };
                    break;
                default:
                    throw new Runtime.Exception("Unknown drawing element " + element.Name);
            }

            // XData: the 1001 application name first, then each value by its group code.
            foreach (XElement xdata in element.Elements("XData"))
            {
                ResultBuffer resultBuffer = new ResultBuffer();
                resultBuffer.Values.Add(new TypedValue(1001, (string)xdata.Attribute("App")));
                foreach (XElement value in xdata.Elements("Value"))
                {
                    short code = (short)(int)value.Attribute("Code");
                    // Only codes 1040 and 1070 become numbers. Any other code, 1071 among them, is
                    // kept as a string, whereas AutoCAD gives a 1071 value as a 32-bit integer.
                    object typedValue = code == 1040 ? (double)value : code == 1070 ? (short)(int)value : (object)value.Value;
                    resultBuffer.Values.Add(new TypedValue(code, typedValue));
                }
                entity.XData.Add(resultBuffer);
            }
            return database.Add(entity);
        }

        /// <summary>"x,y x,y ..." into points on the ground plane.</summary>
        static List<Point3d> Points(XElement element, string attributeName)
        {
            return ((string)element.Attribute(attributeName)).Split(' ')
                .Select(p => p.Split(','))
                .Select(xy => new Point3d(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture), 0))
                .ToList();
        }
    }
}
