using Autodesk.AECC.Interop.Land;

namespace GalviVio.Data_Classes
{
    /// <summary>
    /// A message for the Civil 3D event viewer, written after each takeoff run.
    /// </summary>
    public class EventViewerData
    {
        public EventViewerData(AeccEventMessageType messageType)
        {
            MessageType = messageType;
        }

        public AeccEventMessageType MessageType { get; set; }
        public string Message { get; set; }
    }
}
