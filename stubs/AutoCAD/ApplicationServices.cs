// Stand-in for the AutoCAD API (application, documents, editor, geometry, runtime, palettes and the
// Civil 3D COM event viewer), not AutoCAD itself: the members GalviVio calls. Messages go to the
// host program's history (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get { return Core.Application.DocumentManager; } }
        public static object AcadApplication { get; } = new Interop.AcadApplication();

        /// <summary>The stand-in keeps no system variables.</summary>
        public static object GetSystemVariable(string name)
        {
            // This stub throws for every name, unlike AutoCAD, which returns the value of any
            // system variable it knows.
            throw new Runtime.Exception("System variable " + name + " is not kept by this host stand-in");
        }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class DocumentCollection : IEnumerable
    {
        readonly List<Document> _documents = new List<Document>();
        Document _activeDocument;

        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;

        public int Count { get { return _documents.Count; } }

        public Document MdiActiveDocument
        {
            get { return _activeDocument; }
            set
            {
                _activeDocument = value;
                if (value != null) DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        /// <summary>Reads a drawing file (DrawingFile.cs) and makes it the active drawing.</summary>
        public Document Open(string fileName)
        {
            Document document = new Document(fileName, DrawingFile.Read(fileName));
            _documents.Add(document);
            MdiActiveDocument = document;
            return document;
        }

        internal void Close(Document document)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(document));
            _documents.Remove(document);
            if (_activeDocument == document) MdiActiveDocument = _documents.LastOrDefault();
        }

        public IEnumerator GetEnumerator() { return _documents.GetEnumerator(); }
    }

    public class Document
    {
        internal Document(string name, Database database)
        {
            Name = name;
            Database = database;
            Editor = new Editor(this);
        }

        public string Name { get; }
        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager { get { return Database.TransactionManager; } }

        /// <summary>One user drives the stand-in, so the lock has nothing to hold off.</summary>
        public DocumentLock LockDocument() { return new DocumentLock(); }

        public void CloseAndDiscard() { Application.DocumentManager.Close(this); }
    }

    public class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { Cancel, OK }

    public class PromptEntityOptions
    {
        public PromptEntityOptions(string message) { Message = message; }
        public string Message { get; }
        /// <summary>
        /// Both calls are ignored in this stub. In AutoCAD they set the message shown after a wrong
        /// pick and limit which entity types GetEntity accepts.
        /// </summary>
        public void SetRejectMessage(string message) { }
        public void AddAllowedClass(Type type, bool exactMatch) { }
    }

    public class PromptEntityResult
    {
        public PromptStatus Status { get; internal set; }
        public ObjectId ObjectId { get; internal set; }
    }

    public class Editor
    {
        internal Editor(ApplicationServices.Document document) { Document = document; }
        public ApplicationServices.Document Document { get; }

        /// <summary>
        /// Leading and trailing newlines are dropped and each call becomes its own history line.
        /// AutoCAD instead writes the text to the command line as given, newlines included.
        /// </summary>
        public void WriteMessage(string message) { Host.WriteLine(message.Trim('\n')); }

        /// <summary>The stand-in has no drawing view to pick in: the prompt is written and cancelled.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            WriteMessage(options.Message + " *Cancel*");
            return new PromptEntityResult { Status = PromptStatus.Cancel };
        }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double DistanceTo(Point3d point)
        {
            return Math.Sqrt((point.X - X) * (point.X - X) + (point.Y - Y) * (point.Y - Y) + (point.Z - Z) * (point.Z - Z));
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        /// <summary>The stand-in has no drawing view to focus.</summary>
        public static void SetFocusToDwgView() { }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>A tool window with one tab per palette.</summary>
    public class PaletteSet : Form
    {
        readonly TabControl _tabControl = new TabControl { Dock = DockStyle.Fill };

        public PaletteSet(string name, string cmd, Guid toolId)
        {
            Text = name;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Controls.Add(_tabControl);
            // A palette set is hidden, not destroyed, when the user closes it.
            FormClosing += (sender, e) => { e.Cancel = true; Hide(); };
        }

        public void Add(string name, Control control)
        {
            TabPage tabPage = new TabPage(name);
            control.Dock = DockStyle.Fill;
            tabPage.Controls.Add(control);
            _tabControl.TabPages.Add(tabPage);
        }
    }
}

namespace Autodesk.AutoCAD.Interop
{
    public class AcadApplication
    {
        public object GetInterfaceObject(string progId)
        {
            // Only this one ProgID is served here, whereas AutoCAD creates whatever COM class is
            // registered under the given name.
            if (progId != "AeccXUiLand.AeccApplication.13.3") throw new System.Runtime.InteropServices.COMException("No COM class is registered for " + progId);
            return new Autodesk.AECC.Interop.UiLand.AeccApplication();
        }
    }
}

namespace Autodesk.AECC.Interop.UiLand
{
    public class AeccApplication
    {
        public AeccDocument ActiveDocument { get; } = new AeccDocument();
    }

    public class AeccDocument
    {
        public Land.AeccDatabase Database { get; } = new Land.AeccDatabase();
    }
}

namespace Autodesk.AECC.Interop.Land
{
    public enum AeccEventMessageType { aeccEventMessageError }

    /// <summary>Events go to the host's history, which stands in for the Civil 3D event viewer.</summary>
    public class AeccDatabase
    {
        public void AddEvent(AeccEventMessageType messageType, string source, string message)
        {
            Host.WriteLine("[Event Viewer] " + messageType + " " + source + ": " + message);
        }
    }
}
