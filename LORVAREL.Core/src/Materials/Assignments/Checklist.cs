/*
 * Keeps an ordered list of text entries, each with a three-state mark. It converts the list to and
 * from one string in which the entries are separated by the character with code 11.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LORVAREL.Core.Values;

    public class Checklist
    {
        public List<ChecklistEntry> Entries { get; private set; } = new List<ChecklistEntry>();

        public Checklist()
        {

        }

        public Checklist(IEnumerable<ChecklistEntry> list)
        {
            // ToList copies the sequence, so later changes to the source do not reach Entries.
            Entries = list.ToList();
        }

        public static Checklist Parse(string checklist)
        {
            // An empty string yields one entry with empty text, and every parsed entry starts as
            // INTERMEDIATE.
            return new Checklist() { Entries = checklist.Split((char)11).Select(x => new ChecklistEntry(x)).ToList() };
        }

        public ChecklistEntry AddEntry(string text, Core.Values.TriState state = Core.Values.TriState.INTERMEDIATE)
        {
            ChecklistEntry entry = new ChecklistEntry(text, state);
            Entries.Add(entry);
            return entry;
        }

        public override string ToString()
        {
            // Only the texts are written, so states do not survive a round trip through ToString
            // and Parse.
            return String.Join((char)11, Entries.Select(x => x.Text));
        }
    }

    public class ChecklistEntry
    {
        public string Text { get; set; }
        public Values.TriState State { get; set; }

        public ChecklistEntry(string text, TriState initialState = TriState.INTERMEDIATE)
        {
            this.Text = text;
            this.State = initialState;

        }

        public TriState NextState()
        {
            // Cycles from FALSE to INTERMEDIATE to TRUE, then back to FALSE.
            switch (this.State)
            {
                case TriState.FALSE: this.State = TriState.INTERMEDIATE; break;
                case TriState.INTERMEDIATE: this.State = TriState.TRUE; break;
                case TriState.TRUE: this.State = TriState.FALSE; break;
            }
            return State;
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
