/*
 * SQLite row that caches one tool of an office, built from a MachinaTool by From. State and Kind
 * are private properties that SQLite ignores. They translate between the enum or ToolKind values
 * and the flat integer and string columns that are actually stored. From can set them in its
 * initializer only because it sits inside the class.
 */
using LORVAREL.Core.Materials.Inventory;
using SQLite;

namespace LORVAREL.Core.Materials.Assignments
{
    public class ToolData: IDBObject
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }

        public int Office { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public int StateInt { get; set; }

        [Ignore]
        private ToolMaintenanceState State
        {
            // The cast does no range check, so an unknown stored number reads back unchanged.
            get => (ToolMaintenanceState) StateInt;
            set => StateInt = (int) value;
        }

        public string StateNotes { get; set; }

        public string Notes { get; set; }

        public int KindID { get; set; }

        public string KindName { get; set; }

        public string KindCode { get; set; }

        public int KindCategoryInt { get; set; }

        [Ignore]
        private ToolKind Kind
        {
            // Each read builds a new ToolKind from the four stored columns, casting
            // KindCategoryInt back to ToolCategory.
            get => new ToolKind(KindID, KindName, KindCode, (ToolCategory)KindCategoryInt);
            set
            {
                // Flattening the ToolKind into four columns lets SQLite store it without a
                // separate table.
                KindID = value.ID;
                KindName = value.Name;
                KindCode = value.Code;
                KindCategoryInt = (int) value.Category;
            }
        }

        public static ToolData From(int office, MachinaTool tool)
        {
            return new ToolData
            {
                ID = tool.ID,
                Office = office,
                Code = tool.Code,
                Name = tool.Name,
                State = tool.State,
                StateNotes = tool.StateNotes,
                Kind = tool.Kind,
                Notes = tool.Notes,
            };
        }

        public ToolData()
        {

        }
    }
}
