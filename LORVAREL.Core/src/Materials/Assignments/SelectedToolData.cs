using SQLite;

namespace LORVAREL.Core.Materials.Assignments
{
    /// <summary>
    /// Links a tool to an assignment through ToolID. The Tool object is marked Ignore and is not
    /// stored, so it has to be filled in after loading.
    /// </summary>
    public class SelectedToolData: IDBObject
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// The toolID (ID of the ToolData entry)
        /// </summary>
        public int ToolID { get; set; }

        /// <summary>
        /// AssignmentID this is connected to
        /// </summary>
        public int AssignmentID { get; set; }

        public bool IsOriginal { get; set; }

        public bool IsSelected { get; set; }

        [Ignore] public ToolData Tool { get; set; }

        public SelectedToolData()
        {

        }
    }
}
