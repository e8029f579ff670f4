/*
 * Describes one tool with its code, kind, name, maintenance state, notes and associated articles.
 */
using LORVAREL.Core.Materials.Office;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Inventory
{
    public class MachinaTool : ITool
    {
        public int ID { get; }
        public string Code { get; }
        /// <summary>
        /// Kind is the only property that can change after construction.
        /// </summary>
        public ToolKind Kind { get; set; }
        public string Name { get; }
        public ToolMaintenanceState State { get; }
        public string StateNotes { get; }
        public string Notes { get; }
        /// <summary>
        /// Stored as passed, so a lazy sequence is enumerated again on each read.
        /// </summary>
        public IEnumerable<IArtikel> AssociatedArticles { get; }

        public MachinaTool(int iD, string code, ToolKind kind, string name, ToolMaintenanceState state, string stateNotes, string notes, IEnumerable<IArtikel> associatedArticles)
        {
            ID = iD;
            Code = code;
            Kind = kind;
            Name = name;
            State = state;
            StateNotes = stateNotes;
            Notes = notes;
            AssociatedArticles = associatedArticles;
        }
    }
}
