// Stand-in for the maker's PELTELIN.CADD libraries (Common, Civil3D, Reports), which cannot be had:
// the members GalviVio calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELIN.CADD.Common
{
    public static class PELTELINAutoCADEnvironment
    {
        /// <summary>The folder that holds the Data folder, with a trailing separator.</summary>
        public static string LocalDirectoryReg
        {
            get { return Path.GetDirectoryName(typeof(PELTELINAutoCADEnvironment).Assembly.Location) + Path.DirectorySeparatorChar; }
        }
    }

    public static class Utilities
    {
        /// <summary>Appends a time-stamped line, making the log file's folder when it is missing.</summary>
        public static void WriteToLogFile(string logFilePath, string message, Exception exception)
        {
            logFilePath = logFilePath.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
            File.AppendAllText(logFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message
                + (exception == null ? "" : ": " + exception.Message) + Environment.NewLine);
        }
    }
}

namespace PELTELIN.CADD.Civil3D
{
    /// <summary>Holds the namespace that GalviVio imports.</summary>
    internal static class NamespaceMarker { }
}

namespace PELTELIN.CADD.Reports
{
    public class SummaryTableData
    {
        public string PayItemNumber { get; set; }
        public string PayItemDescription { get; set; }
        public string BeginStation { get; set; }
        public string EndStation { get; set; }
        public string Side { get; set; }
        public string UnitOfMeasure { get; set; }
        public string QuantityP { get; set; }
    }

    public class SummaryTableDefinitionData
    {
        public List<string> PayItemIdsList { get; set; } = new List<string>();
    }

    public class ExpandedSummaryTableDefinitionData
    {
        public List<string> PayItemIdsList { get; set; } = new List<string>();
    }
}
