namespace GalviVio.Data_Classes
{
    /// <summary>
    /// Both stay null for an object the entity manager has not tagged.
    /// </summary>
    public class EntityManagerData
    {
        public string ApplicationName { get; set; }
        public string AlignmentName { get; set; }
    }
}
