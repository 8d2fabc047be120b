using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Xunit;

// The palettes, the document manager and the host are shared by the whole session, as in AutoCAD.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalviVio.Tests
{
    /// <summary>
    /// Opens stubs/AutoCAD/SampleDrawing.xml in the host stand-in with the plug-in loaded. Its
    /// handles, in file order: 5 sod, 6 barrier on CL SIDE ST, 7 barrier on "&lt;None&gt;", 8 sign,
    /// 10 pipe, 11 structure, 12 pipe on CL SIDE ST, 13 sidewalk, 14 unknown pay item, 16 xref sign.
    /// </summary>
    static class SampleDrawing
    {
        internal static readonly string Folder = Path.GetDirectoryName(typeof(SampleDrawing).Assembly.Location);

        internal static Document Open(string drawing = "SampleDrawing.xml")
        {
            Host.Load(typeof(GalviVio).Assembly.Location);
            return Application.DocumentManager.Open(Path.Combine(Folder, drawing));
        }
    }
}
