/*
 * Models a quote, an estimate or a non-binding price indication, with a customer, task items,
 * texts, notes and two tax factors. All money totals are computed from Items on every read rather
 * than stored. Apart from QuoteNumber, which SetAssignedQuoteNumber can fill in once, every
 * property is fixed at construction. A status change therefore builds a new object through
 * CloneForStatusChange. A copy for reuse is made through Duplicate, which resets status, number
 * and package link.
 */
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace LORVAREL.Core.Materials
{
    public class Quote
    {
        // Don't change values! Quote table may already contain these values.
        [Obfuscation(ApplyToMembers = true, Exclude = true, Feature = "MembersOnly")]
        public enum QuoteType
        {
            Quote = 0,
            Estimate = 1,
            NBP = 2,
            // If adding a value, do not forget to change QuoteDialog.InitializeForEdit as well!
        }

        #region Immutable properties

        /// <summary>
        /// Can only be set from inside the class, through the constructors and
        /// SetAssignedQuoteNumber.
        /// </summary>
        public int QuoteNumber { get; private set; } // (0 for estimates)
        public QuoteType Type { get; }
        public IKunde Customer { get; }

        public DateTime Date { get; }
        public int ValidDays { get; }
        /// <summary>
        /// The getter is read-only, but the list itself can still be modified, and every sum below
        /// is recomputed from its current contents on each access.
        /// </summary>
        public List<QuoteTaskItem> Items { get; }

        /// <summary>
        ///  Since this is a quote, the only valid statuses are:
        ///  Pending, Send, Accepted, Declined
        ///  However, it is also possible to declare a quote as invoiced,
        ///  This should be done through the status change process in the "Quote" class.
        /// </summary>
        public QuoteStatus Status { get; }
        public string Appendings { get; }
        public QuoteAppendingTermList TermsOfAgreement { get; }
        public List<Tuple<DateTime, string>> LaterChanges { get; }
        public string NotesEmployer { get; }
        public string NotesEmployee { get; }
        public string NotesPlanning { get; }

        // Text completing capability
        public string TextSalutation { get; }
        public string TextFirstLine { get; }
        public string TextPlanningExecution { get; }

        /// <summary>
        /// An item is counted in the sums only when its TaxFactor equals one of these two values
        /// exactly, so an item with any other factor is not in NettoSum, TaxSum or BruttoSum.
        /// </summary>
        public decimal TaxFactor_reduced { get; }
        public decimal TaxFactor_full { get; }

        /// <summary>
        /// Exposes the private field. Status clones keep it, while Duplicate sets it to null.
        /// </summary>
        public int? UsedInPackage => usedInPackage;

        #endregion

        #region Mutable properties

        /// <summary>
        /// Valid until: Calculated from "Date" and "ValidDays"
        /// </summary>
        public DateTime ValidUntil => this.Date.AddDays(this.ValidDays);

        /// <summary>
        /// The sum of the two separately rounded partial sums, not a rounding of all items
        /// together.
        /// </summary>
        public Money NettoSum => this.NettoSum_reduced + this.NettoSum_full;

        /// <summary>
        /// Each partial net sum is rounded to two decimals after summing. For example, reduced-rate
        /// items with PriceSum 10.004 and 5.003 give 15.007, which is stored as 15.01.
        /// </summary>
        public Money NettoSum_reduced => this.Items.Where(x => x.TaxFactor == this.TaxFactor_reduced).Sum(x => x.PriceSum).Round(2);
        public Money NettoSum_full => this.Items.Where(x => x.TaxFactor == this.TaxFactor_full).Sum(x => x.PriceSum).Round(2);
        public Money TaxSum => this.TaxSum_reduced + this.TaxSum_full;
        /// <summary>
        /// Tax is taken from the already rounded net sum and then rounded again. A net of 15.01 at
        /// a factor of 0.07 gives 1.0507, which becomes 1.05.
        /// </summary>
        public Money TaxSum_reduced => (this.NettoSum_reduced * this.TaxFactor_reduced).Round(2);
        public Money TaxSum_full => (this.NettoSum_full * this.TaxFactor_full).Round(2);
        /// <summary>
        /// Built only from the rounded net and tax parts, so the gross matches the printed lines.
        /// </summary>
        public Money BruttoSum => this.NettoSum + this.TaxSum;

        #endregion

        /// <summary>
        /// Stores the passed references directly, so the items list, the later-changes list and the
        /// terms object are shared with the caller. The callers in this class pass fresh copies.
        /// </summary>
        public Quote(int quoteNumber,
                     IKunde customer,
                     QuoteType quoteType,
                     DateTime date, int validDays,
                     List<QuoteTaskItem> items,
                     QuoteStatus status,
                     string appendings,
                     QuoteAppendingTermList termsOfAgreement,
                     List<Tuple<DateTime, string>> laterChanges,
                     string notesEmployer, string notesEmployee, string notesPlanning,
                     string textSalutation, string textFirstLine, string textPlaninngExecution,
                     decimal taxFactor_reduced, decimal taxFactor_full,
                     int? packageNumber)
        {
            // Use this constructor to resume an existing quote from database
            this.QuoteNumber = quoteNumber;
            this.Customer = customer;
            this.Type = quoteType;
            this.Date = date;
            this.ValidDays = validDays;
            this.Items = items;
            this.Status = status;
            this.Appendings = appendings;
            this.LaterChanges = laterChanges;
            this.NotesEmployer = notesEmployer;
            this.NotesEmployee = notesEmployee;
            this.NotesPlanning = notesPlanning;
            this.TextSalutation = textSalutation;
            this.TextFirstLine = textFirstLine;
            this.TextPlanningExecution = textPlaninngExecution;
            this.TaxFactor_reduced = taxFactor_reduced;
            this.TaxFactor_full = taxFactor_full;
            this.usedInPackage = packageNumber;
            this.TermsOfAgreement = termsOfAgreement;
        }

        /// <summary>
        /// Assigns the number only while the current one is zero or negative. Once positive, later
        /// calls are ignored. For example, a quote with number 0 that receives 17 keeps 17 when 18
        /// is passed afterwards.
        /// </summary>
        public void SetAssignedQuoteNumber(int number)
        {
            if (this.QuoteNumber <= 0)
                this.QuoteNumber = number;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly int? usedInPackage;

        /// <summary>
        /// Readable everywhere but settable only from inside this assembly.
        /// </summary>
        public static QuoteType TypeFallback { get; internal set; }

        /// <summary>
        /// QuoteNumber is never assigned here, so the copy starts at 0 and can later receive a
        /// number through SetAssignedQuoteNumber. The status is reset to Pending and the package
        /// link is dropped.
        /// </summary>
        private Quote(Quote original, IKunde customer, bool clearPersonalInfo = false)
        {
            // A null customer keeps the original customer.
            this.Customer = customer ?? original.Customer;
            this.Type = original.Type;
            this.Date = original.Date;
            this.ValidDays = original.ValidDays;
            // Each item is cloned, so editing the copy's items does not change the original's
            // items.
            this.Items = new List<QuoteTaskItem>(original.Items.Select(x => x.Clone()));
            this.Status = QuoteStatus.Pending;
            this.Appendings = original.Appendings;
            // The list is copied rather than shared. With clearPersonalInfo, the change history
            // and both personal note fields start empty.
            this.LaterChanges = clearPersonalInfo ? new List<Tuple<DateTime, string>>() : new List<Tuple<DateTime, string>>(original.LaterChanges);
            this.NotesEmployer = clearPersonalInfo ? "" : original.NotesEmployer;
            this.NotesEmployee = clearPersonalInfo ? "" : original.NotesEmployee;
            this.NotesPlanning = original.NotesPlanning;
            // The salutation is kept only when the customer number stays the same. For a different
            // customer it is rebuilt from that customer's letter salutation plus a comma. With
            // clearPersonalInfo it is empty.
            this.TextSalutation = clearPersonalInfo
                ? ""
                : (original.Customer?.Kundennummer == this.Customer.Kundennummer
                    ? original.TextSalutation
                    : this.Customer.AnredeBrief + ",");
            this.TextFirstLine = clearPersonalInfo ? "" : original.TextFirstLine;
            this.TextPlanningExecution = original.TextPlanningExecution;
            this.TaxFactor_reduced = original.TaxFactor_reduced;
            this.TaxFactor_full = original.TaxFactor_full;
            this.usedInPackage = null;
            // A missing terms object becomes an empty term list.
            this.TermsOfAgreement = original.TermsOfAgreement?.Clone() ?? new QuoteAppendingTermList(null);
        }

        /// <summary>
        /// Use this creator to duplicate an existing quote
        /// </summary>
        /// <param name="original"></param>
        /// <param name="customer"></param>
        /// <param name="clearPersonalInfo"></param>
        /// <returns></returns>
        public static Quote Duplicate(Quote original, IKunde customer, bool clearPersonalInfo = false) => new Quote(original, customer, clearPersonalInfo);

        /// <summary>
        /// Use this creator to
        /// create a new quote Object with changed status (e.g. sending or accepting a quote)
        /// </summary>
        /// <param name="original"></param>
        /// <param name="newStatus"></param>
        /// <returns></returns>
        public static Quote CloneForStatusChange(Quote original, QuoteStatus newStatus)
        {
            // The public constructor keeps QuoteNumber and UsedInPackage, while items and later
            // changes are copied into new lists. Unlike Duplicate, null terms stay null here
            // instead of becoming an empty list.
            Quote cloned = new Quote( // use internal constructor here to simply clone the old object
                original.QuoteNumber,
                original.Customer,
                original.Type,
                original.Date,
                original.ValidDays,
                new List<QuoteTaskItem>(original.Items.Select(x => x.Clone())),
                newStatus,
                original.Appendings,
                original.TermsOfAgreement?.Clone(),
                new List<Tuple<DateTime, string>>(original.LaterChanges),
                original.NotesEmployer,
                original.NotesEmployee,
                original.NotesPlanning,
                original.TextSalutation,
                original.TextFirstLine,
                original.TextPlanningExecution,
                original.TaxFactor_reduced,
                original.TaxFactor_full,
                original.UsedInPackage
            );
            return cloned;
        }

        /// <summary>
        /// Compares only the fields that appear on the printed document. Status, the three note
        /// fields, LaterChanges and TermsOfAgreement are not compared, and items are compared by
        /// their own equality in order.
        /// </summary>
        public static bool EqualsValues_exceptNonPrintedValues(Quote a, Quote b)
        {
            // The same reference, including both being null, counts as equal. Only one being null
            // counts as different.
            if (a == b) return true;
            if (a == null || b == null) return false;

            return (a.QuoteNumber == b.QuoteNumber &&
                    a.Type == b.Type &&
                    a.Customer.Kundennummer == b.Customer.Kundennummer &&
                    a.Date == b.Date &&
                    a.ValidDays == b.ValidDays &&
                    a.Items.SequenceEqual(b.Items) &&
                    a.Appendings == b.Appendings &&
                    a.TextSalutation == b.TextSalutation &&
                    a.TextFirstLine == b.TextFirstLine &&
                    a.TextPlanningExecution == b.TextPlanningExecution &&
                    a.TaxFactor_reduced == b.TaxFactor_reduced &&
                    a.TaxFactor_full == b.TaxFactor_full &&
                    a.UsedInPackage == b.UsedInPackage &&
                    a.ValidUntil == b.ValidUntil
             );
        }

        /// <summary>
        /// Returns the German document title. A value outside the enum returns an empty string.
        /// </summary>
        public static string TypeToName(QuoteType type)
        {
            switch (type)
            {
                case Quote.QuoteType.Quote: return "Angebot";
                case Quote.QuoteType.Estimate: return "Kostenvoranschlag";
                case Quote.QuoteType.NBP: return "Unverbindliche Preisindikation";
                default: return "";
            }
        }

        /// <summary>
        /// Same as TypeToName except NBP, which uses a short form for file names.
        /// </summary>
        public static string TypeToFileNamePart(QuoteType type)
        {
            switch (type)
            {
                case Quote.QuoteType.Quote: return "Angebot";
                case Quote.QuoteType.Estimate: return "Kostenvoranschlag";
                case Quote.QuoteType.NBP: return "UPI";
                default: return "";
            }
        }

        /// <summary>
        /// Only a quote gets its own number label. Estimates and non-binding indications share the
        /// generic document-number label.
        /// </summary>
        public static string TypeToDocnumberName(QuoteType type)
        {
            switch (type)
            {
                case Quote.QuoteType.Quote: return "Angebotsnummer";
                case Quote.QuoteType.Estimate: return "Dokumentennummer";
                case Quote.QuoteType.NBP: return "Dokumentennummer";
                default: return "";
            }
        }

    }
}
