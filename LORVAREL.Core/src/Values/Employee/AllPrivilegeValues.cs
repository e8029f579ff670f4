/*
 * Builds a fixed lookup table that gives values of AllPrivilegesEnum a category and four display
 * labels, one for the granted state and one for the withheld state, each in a short and a long
 * form. The static constructor creates one array the first time the class is used. It sizes the
 * array from the enum's member count and fills each slot with an entry whose position is meant to
 * equal the integer value of its enum member. Get reads that array directly by casting the key to
 * int, and AllInfo hands out the same array as a read-only list, so both depend on slot order
 * matching enum values. After the static constructor finishes, nothing in the class writes to the
 * table again, and every caller shares it.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Values.Employee
{
    /// <summary>
    /// Each instance is an immutable record. All six properties are get-only and are set once in
    /// the constructor, so an entry cannot change after it has been placed in the table.
    /// </summary>
    public class AllPrivilegeValues
    {
        /// <summary>
        /// The enum member this entry describes. Get never reads this property; it finds entries by
        /// slot position. A Type that disagrees with its slot index is therefore not caught at
        /// lookup time and only shows when a caller compares it.
        /// </summary>
        public AllPrivilegesEnum Type { get; }

        /// <summary>
        /// Free-text grouping label shared by several entries, for example "Gutschein" for slots 6
        /// to 12. Entries of one category are not always adjacent: "Sonstige" sits at slots 0, 1,
        /// 66 and 109. Grouping must therefore compare this value, not rely on runs in the array.
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// Text for the granted state, for example "Business-Cockpit anzeigen" for slot 0. In each
        /// entry of the table the short and long forms receive the same string, so choosing one
        /// over the other changes nothing in the shown data.
        /// </summary>
        public string ShortPositiveName { get; }

        /// <summary>
        /// Long form of the granted-state text. Nothing here checks its length against the short
        /// form, and the table passes it the same string as ShortPositiveName.
        /// </summary>
        public string LongPositiveName { get; }

        /// <summary>
        /// Text for the withheld state. For slot 0 it is "Business-Cockpit verbergen" (hide),
        /// against "anzeigen" (show) in the positive form.
        /// </summary>
        public string ShortNegativeName { get; }

        /// <summary>
        /// Long form of the withheld-state text, paired with ShortNegativeName the same way the
        /// positive pair is.
        /// </summary>
        public string LongNegativeName { get; }

        /// <summary>
        /// Backing array shared by all callers. Slot i holds the entry for the enum member whose
        /// integer value is i. Its length is fixed at the enum member count by the static
        /// constructor, and any slot the constructor does not assign stays null.
        /// </summary>
        private static readonly AllPrivilegeValues[] _data;

        /// <summary>
        /// Stores the arguments as given, with no checks, so null or empty strings are accepted.
        /// The constructor is public, so entries can be built elsewhere, but only those placed in
        /// _data are returned by Get and AllInfo.
        /// </summary>
        public AllPrivilegeValues(AllPrivilegesEnum type, string category, string shortPositiveName, string longPositiveName, string shortNegativeName, string longNegativeName)
        {
            Type =type; Category = category;
            ShortPositiveName = shortPositiveName;
            LongPositiveName = longPositiveName;
            ShortNegativeName = shortNegativeName;
            LongNegativeName = longNegativeName;
        }

        /// <summary>
        /// Returns the backing array itself, typed as IReadOnlyList, rather than a copy. Its order
        /// is slot order and its Count is the enum member count. Reading it first runs the static
        /// constructor if that has not happened yet.
        /// </summary>
        public static IReadOnlyList<AllPrivilegeValues> AllInfo => _data;
        /// <summary>
        /// Constant-time lookup that casts the key to int and indexes the array, with no search by
        /// Type. For example, a key with integer value 9 returns slot 9, which the constructor
        /// fills with the VoucherList_write_maxV25 entry. A key cast from an integer outside 0 to
        /// Length-1 throws IndexOutOfRangeException rather than returning null.
        /// </summary>
        public static AllPrivilegeValues Get(AllPrivilegesEnum key) => _data[(int)key];
        

        // this static constructor will automatically initialize the array -- as soon as anything is accessed of this class
        static AllPrivilegeValues()
        {
            // Sizing the array from Enum.GetValues ties its length to the enum. If a member is
            // added, the array grows by one, and the new slot stays null until a line is added
            // below. If a member is removed, the array shrinks and the assignment to the highest
            // index throws IndexOutOfRangeException inside the static constructor. That error
            // surfaces as TypeInitializationException on this and every later use of the class.
            _data = new AllPrivilegeValues[Enum.GetValues(typeof(AllPrivilegesEnum)).Length];
            
            // Each line names its slot explicitly. The slot must equal the integer value of the
            // enum member passed as the first argument, because Get finds entries only by
            // position. If inserting an enum member changes the integer values of the members
            // after it, every later index here has to move with them.
            _data[0] = new AllPrivilegeValues(AllPrivilegesEnum.BusinessCockpit_read, "Sonstige", "Business-Cockpit anzeigen", "Business-Cockpit anzeigen", "Business-Cockpit verbergen", "Business-Cockpit verbergen");
            _data[1] = new AllPrivilegeValues(AllPrivilegesEnum.OfficeList_read, "Sonstige", "Standorte (LORVAREL) anzeigen", "Standorte (LORVAREL) anzeigen", "Standorte (LORVAREL) ausblenden", "Standorte (LORVAREL) ausblenden");
            // Archiv is the only entry in its category, so a grouped view built from Category
            // shows it as a group of one.
            _data[2] = new AllPrivilegeValues(AllPrivilegesEnum.Archive_read, "Archiv", "Archiv einblenden", "Archiv einblenden", "Archiv ausblenden", "Archiv ausblenden");
            // The article entries follow a read, write, create pattern that recurs below. Here the
            // negative text for write says the articles are read-only ("schreibgeschützt"), while
            // the negative text for create hides the creation action.
            _data[3] = new AllPrivilegeValues(AllPrivilegesEnum.ArticleList_read, "Artikel", "Artikelliste anzeigen", "Artikelliste anzeigen", "Artikelliste ausblenden", "Artikelliste ausblenden");
            _data[4] = new AllPrivilegeValues(AllPrivilegesEnum.ArticleList_write, "Artikel", "Artikelliste: Artikel bearbeiten", "Artikelliste: Artikel bearbeiten", "Artikelliste: Artikel sind schreibgeschützt", "Artikelliste: Artikel sind schreibgeschützt");
            _data[5] = new AllPrivilegeValues(AllPrivilegesEnum.ArticleList_create, "Artikel", "Artikelliste: Artikel erstellen", "Artikelliste: Artikel erstellen", "Artikelliste: Artikelerstellung ausblenden", "Artikelliste: Artikelerstellung ausblenden");
            // Voucher entries fill slots 6 to 12. Slots 9 to 11 are tiers with labels up to 25
            // euro, up to 100 euro or 3 hours, and any value. They are labels only: the table sets
            // no order, ranking or limit between the tiers.
            _data[6] = new AllPrivilegeValues(AllPrivilegesEnum.VoucherList_read, "Gutschein", "Gutscheinliste anzeigen", "Gutscheinliste anzeigen", "Gutscheinliste verbergen", "Gutscheinliste verbergen");
            _data[7] = new AllPrivilegeValues(AllPrivilegesEnum.VoucherList_create, "Gutschein", "Button \"Neuer Gutschein\" anzeigen", "Button \"Neuer Gutschein\" anzeigen", "Button \"neuer Gutschein\" verbergen", "Button \"neuer Gutschein\" verbergen");
            _data[8] = new AllPrivilegeValues(AllPrivilegesEnum.VoucherList_write, "Gutschein", "Gutscheinbearbeiten erlauben", "Gutscheinbearbeiten erlauben", "Gutscheinbearbeitung verbergen", "Gutscheinbearbeitung verbergen");
            // The label strings on this line and the next two end with a space. Any code that
            // compares, trims or measures label text sees that trailing character.
            _data[9] = new AllPrivilegeValues(AllPrivilegesEnum.VoucherList_write_maxV25, "Gutschein", "Schreibrecht: Neuen Gutschein (bis 25 Euro) erzeugen ", "Schreibrecht: Neuen Gutschein (bis 25 Euro) erzeugen ", "Kein Schreibrecht: Neuen Gutschein (bis 25 Euro) erzeugen ", "Kein Schreibrecht: Neuen Gutschein (bis 25 Euro) erzeugen ");
            _data[10] = new AllPrivilegeValues(AllPrivilegesEnum.VoucherList_write_maxV100, "Gutschein", "Schreibrecht: Neuen Gutschein (bis 100 Euro / 3 Stunden) erzeugen ", "Schreibrecht: Neuen Gutschein (bis 100 Euro / 3 Stunden) erzeugen ", "Kein Schreibrecht: Neuen Gutschein (bis 100 Euro / 3 Stunden) erzeugen ", "Kein Schreibrecht: Neuen Gutschein (bis 100 Euro / 3 Stunden) erzeugen ");
            _data[11] = new AllPrivilegeValues(AllPrivilegesEnum.VoucherList_write_maxVInfty, "Gutschein", "Schreibrecht: Neuen Gutschein (beliebiger Wert) erzeugen ", "Schreibrecht: Neuen Gutschein (beliebiger Wert) erzeugen ", "Kein Schreibrecht: Neuen Gutschein (beliebiger Wert) erzeugen ", "Kein Schreibrecht: Neuen Gutschein (beliebiger Wert) erzeugen ");
            // Here the positive text allows an unlimited number of new vouchers and the negative
            // text fixes the count at 1. For this member, the granted state is the unrestricted
            // one.
            _data[12] = new AllPrivilegeValues(AllPrivilegesEnum.VoucherList_write_maxC1, "Gutschein", "Anzahl neuer Gutscheine unendlich erlauben", "Anzahl neuer Gutscheine unendlich erlauben", "Anzahl neuer Gutscheine auf Anzahl 1 festsetzen", "Anzahl neuer Gutscheine auf Anzahl 1 festsetzen");
            // The "Auftrag" group starts here and runs to slot 31. It resumes later at slot 110.
            // "Fremde" entries cover other people's assignments, while the entries without it
            // cover pending or past assignments in general.
            _data[13] = new AllPrivilegeValues(AllPrivilegesEnum.PendingForeignAssignments_read, "Auftrag", "Fremde ausstehenden Aufträge: Anzeigen", "Fremde ausstehenden Aufträge: Anzeigen", "Fremde ausstehenden Aufträge: Verbergen", "Fremde ausstehenden Aufträge: Verbergen");
            _data[14] = new AllPrivilegeValues(AllPrivilegesEnum.PendingForeignAssignments_info_read, "Auftrag", "Fremde ausstehenden Aufträge: Weitere Information anzeigen", "Fremde ausstehenden Aufträge: Weitere Information anzeigen", "Fremde ausstehenden Aufträge: Weitere Information sperren", "Fremde ausstehenden Aufträge: Weitere Information sperren");
            _data[15] = new AllPrivilegeValues(AllPrivilegesEnum.PendingForeignAssignments_info_write, "Auftrag", "Fremde ausstehenden Aufträge: Weitere Information verändern", "Fremde ausstehenden Aufträge: Weitere Information verändern", "Fremde ausstehenden Aufträge: Weitere Information sind schreibgeschützt", "Fremde ausstehenden Aufträge: Weitere Information sind schreibgeschützt");
            // The gfNotes labels refer to managing-director notes ("Geschäftsführernotizen").
            // Their read and write pair follows the same show-or-hide and edit-or-read-only
            // pattern as the other info entries.
            _data[16] = new AllPrivilegeValues(AllPrivilegesEnum.PendingAssignments_info_gfNotes_read, "Auftrag", "Ausstehende Aufträge: Geschäftsführernotizen anzeigen", "Ausstehende Aufträge: Geschäftsführernotizen anzeigen", "Ausstehende Aufträge: Geschäftsführernotizen verbergen", "Ausstehende Aufträge: Geschäftsführernotizen verbergen");
            _data[17] = new AllPrivilegeValues(AllPrivilegesEnum.PendingAssignments_info_gfNotes_write, "Auftrag", "Ausstehende Aufträge: Geschäftsführernotizen verändern", "Ausstehende Aufträge: Geschäftsführernotizen verändern", "Ausstehende Aufträge: Geschäftsführernotizen sind schreibgeschützt", "Ausstehende Aufträge: Geschäftsführernotizen sind schreibgeschützt");
            _data[18] = new AllPrivilegeValues(AllPrivilegesEnum.PendingAssignments_flag_read, "Auftrag", "Ausstehende Aufträge: Flag anzeigen", "Ausstehende Aufträge: Flag anzeigen", "Ausstehende Aufträge: Flag verbergen", "Ausstehende Aufträge: Flag verbergen");
            _data[19] = new AllPrivilegeValues(AllPrivilegesEnum.PendingAssignments_flag_write, "Auftrag", "Ausstehende Aufträge: Flag verändern", "Ausstehende Aufträge: Flag verändern", "Ausstehende Aufträge: Flag ist schreibgeschützt", "Ausstehende Aufträge: Flag ist schreibgeschützt");
            _data[20] = new AllPrivilegeValues(AllPrivilegesEnum.PendingForeignAssignments_confirm_write, "Auftrag", "Fremde ausstehenden Aufträge: Bestätigen erlauben", "Fremde ausstehenden Aufträge: Bestätigen erlauben", "Fremde ausstehenden Aufträge: Bestätigen verbieten", "Fremde ausstehenden Aufträge: Bestätigen verbieten");
            _data[21] = new AllPrivilegeValues(AllPrivilegesEnum.PendingAssignments_cancel_write, "Auftrag", "Ausstehenden Aufträge: Absagen erlauben", "Ausstehenden Aufträge: Absagen erlauben", "Ausstehenden Aufträge: Absagen verbieten", "Ausstehenden Aufträge: Absagen verbieten");
            _data[22] = new AllPrivilegeValues(AllPrivilegesEnum.PendingAssignments_postpone_write, "Auftrag", "Ausstehenden Aufträge: Verschieben erlauben", "Ausstehenden Aufträge: Verschieben erlauben", "Ausstehenden Aufträge: Verschieben verbieten", "Ausstehenden Aufträge: Verschieben verbieten");
            // Slots 23 to 29 mirror slots 13 to 19 for past instead of pending assignments. Slot
            // 30 adds settlement ("Abrechnung"), which has no pending counterpart in this table.
            _data[23] = new AllPrivilegeValues(AllPrivilegesEnum.PastForeignAssignments_read, "Auftrag", "Fremde vergangene Aufträge: Anzeigen", "Fremde vergangene Aufträge: Anzeigen", "Fremde vergangene Aufträge: Verbergen", "Fremde vergangene Aufträge: Verbergen");
            _data[24] = new AllPrivilegeValues(AllPrivilegesEnum.PastForeignAssignments_info_read, "Auftrag", "Fremde vergangene Aufträge: Weitere Information anzeigen", "Fremde vergangene Aufträge: Weitere Information anzeigen", "Fremde vergangene Aufträge: Weitere Information sperren", "Fremde vergangene Aufträge: Weitere Information sperren");
            _data[25] = new AllPrivilegeValues(AllPrivilegesEnum.PastForeignAssignments_info_write, "Auftrag", "Fremde vergangene Aufträge: Weitere Information verändern", "Fremde vergangene Aufträge: Weitere Information verändern", "Fremde vergangene Aufträge: Weitere Information sind schreibgeschützt", "Fremde vergangene Aufträge: Weitere Information sind schreibgeschützt");
            _data[26] = new AllPrivilegeValues(AllPrivilegesEnum.PastAssignments_info_gfNotes_read, "Auftrag", "Vergangene Aufträge: Geschäftsführernotizen anzeigen", "Vergangene Aufträge: Geschäftsführernotizen anzeigen", "Vergangene Aufträge: Geschäftsführernotizen verbergen", "Vergangene Aufträge: Geschäftsführernotizen verbergen");
            _data[27] = new AllPrivilegeValues(AllPrivilegesEnum.PastAssignments_info_gfNotes_write, "Auftrag", "Vergangene Aufträge: Geschäftsführernotizen verändern", "Vergangene Aufträge: Geschäftsführernotizen verändern", "Vergangene Aufträge: Geschäftsführernotizen sind schreibgeschützt", "Vergangene Aufträge: Geschäftsführernotizen sind schreibgeschützt");
            _data[28] = new AllPrivilegeValues(AllPrivilegesEnum.PastAssignments_flag_read, "Auftrag", "Vergangene Aufträge: Flag anzeigen", "Vergangene Aufträge: Flag anzeigen", "Vergangene Aufträge: Flag verbergen", "Vergangene Aufträge: Flag verbergen");
            _data[29] = new AllPrivilegeValues(AllPrivilegesEnum.PastAssignments_flag_write, "Auftrag", "Vergangene Aufträge: Flag verändern", "Vergangene Aufträge: Flag verändern", "Vergangene Aufträge: Flag ist schreibgeschützt", "Vergangene Aufträge: Flag ist schreibgeschützt");
            _data[30] = new AllPrivilegeValues(AllPrivilegesEnum.PastForeignAssignments_settle_write, "Auftrag", "Fremde vergangene Aufträge: Abrechnung erlauben", "Fremde vergangene Aufträge: Abrechnung erlauben", "Fremde vergangene Aufträge: Abrechnung sperren", "Fremde vergangene Aufträge: Abrechnung sperren");
            // Assignments_createNew is placed in "Auftrag", while Assignments_done_* at slots 103
            // and 104 are placed in "Einsätze". Category is therefore set per entry and cannot be
            // derived from the member name prefix.
            _data[31] = new AllPrivilegeValues(AllPrivilegesEnum.Assignments_createNew, "Auftrag", "Auftragsvergabe erlauben", "Auftragsvergabe erlauben", "Auftragsvergabe sperren", "Auftragsvergabe sperren");
            // The "Kunde" group fills slots 32 to 45 without gaps, so this is one category that
            // forms a contiguous run.
            _data[32] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_crm_read, "Kunde", "CRM anzeigen", "CRM anzeigen", "CRM sperren", "CRM sperren");
            _data[33] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_createNew, "Kunde", "Kundenerstellung erlauben", "Kundenerstellung erlauben", "Kundenerstellung sperren", "Kundenerstellung sperren");
            _data[34] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_info_read, "Kunde", "CRM: Kundendetails anzeigen", "CRM: Kundendetails anzeigen", "CRM: Kundendetails sperren", "CRM: Kundendetails sperren");
            _data[35] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_info_write, "Kunde", "CRM: Kundendetails verändern", "CRM: Kundendetails verändern", "CRM: Kundendetails sind schreibgeschützt", "CRM: Kundendetails sind schreibgeschützt");
            _data[36] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_delete, "Kunde", "Kundenlöschung erlauben", "Kundenlöschung erlauben", "Kundenlöschung sperren", "Kundenlöschung sperren");
            _data[37] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_blacklist_read, "Kunde", "Blacklist anzeigen", "Blacklist anzeigen", "Blacklist sperren", "Blacklist sperren");
            _data[38] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_revolvingAssignments_read, "Kunde", "Daueraufträge anzeigen", "Daueraufträge anzeigen", "Daueraufträge sperren", "Daueraufträge sperren");
            _data[39] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_revolvingAssignments_write, "Kunde", "Daueraufträge verändern", "Daueraufträge verändern", "Daueraufträge sind schreibgeschützt", "Daueraufträge sind schreibgeschützt");
            _data[40] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_exportData, "Kunde", "CRM: Export erlauben", "CRM: Export erlauben", "CRM: Export sperren", "CRM: Export sperren");
            _data[41] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_callOutFeeArea_write, "Kunde", "(neue) Anfahrtsgebiete hochladen", "(neue) Anfahrtsgebiete hochladen", "Upload (neuer) Anfahrtsgebiete sperren", "Upload (neuer) Anfahrtsgebiete sperren");
            _data[42] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_dataInfoSheet_create, "Kunde", "CRM: Kundendatenauskunft erstellen", "CRM: Kundendatenauskunft erstellen", "CRM: Kundendatenauskunft sperren", "CRM: Kundendatenauskunft sperren");
            // Here the positive text shows customer addresses in plain text and the negative text
            // anonymises them; slot 44 does the same for contact data. For these two members, the
            // label pair, not the member name, tells which state is displayed as positive.
            _data[43] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_anonymizeAddress, "Kunde", "CRM: Kundenadressen in Klartext anzeigen", "CRM: Kundenadressen in Klartext anzeigen", "CRM: Kundenadressen anonymisieren", "CRM: Kundenadressen anonymisieren");
            _data[44] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_anonymizeContactInfo, "Kunde", "CRM: Kundenkontaktdaten in Klartext anzeigen", "CRM: Kundenkontaktdaten in Klartext anzeigen", "CRM: Kundenkontaktdaten anonymisieren", "CRM: Kundenkontaktdaten anonymisieren");
            _data[45] = new AllPrivilegeValues(AllPrivilegesEnum.Customer_Tours_read, "Kunde", "Tourenplanung anzeigen", "Tourenplanung anzeigen", "Tourenplanung sperren", "Tourenplanung sperren");
            // The invoice entries ("Rechnung") fill slots 46 to 53. They include separate read,
            // write, create and print entries plus a pair for payment reminders ("Mahnungen").
            _data[46] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_read, "Rechnung", "Rechnungsübersicht anzeigen", "Rechnungsübersicht anzeigen", "Rechnungsübersicht sperren", "Rechnungsübersicht sperren");
            _data[47] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_info_read, "Rechnung", "Rechnungsdetails anzeigen", "Rechnungsdetails anzeigen", "Rechnungsdetails sperren", "Rechnungsdetails sperren");
            _data[48] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_info_write, "Rechnung", "Rechnungsdetails verändern", "Rechnungsdetails verändern", "Rechnungsdetails sind schreibgeschützt", "Rechnungsdetails sind schreibgeschützt");
            _data[49] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_info_create, "Rechnung", "Rechnungserstellung erlauben", "Rechnungserstellung erlauben", "Rechnungserstellung sperren", "Rechnungserstellung sperren");
            _data[50] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_info_print, "Rechnung", "Rechnungsdruck erlauben", "Rechnungsdruck erlauben", "Rechnungsdruck sperren", "Rechnungsdruck sperren");
            // This entry governs a single context-menu option in the invoice overview, the paid
            // option, rather than a whole view.
            _data[51] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_markAsPayed_write, "Rechnung", "Rechnungsübersicht: Bezahlt-Option im Kontextmenü erlauben", "Rechnungsübersicht: Bezahlt-Option im Kontextmenü erlauben", "Rechnungsübersicht: Bezahlt-Option im Kontextmenü sperren", "Rechnungsübersicht: Bezahlt-Option im Kontextmenü sperren");
            _data[52] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_paymentReminder_read, "Rechnung", "Mahnungen anzeigen", "Mahnungen anzeigen", "Mahnungen sperren", "Mahnungen sperren");
            _data[53] = new AllPrivilegeValues(AllPrivilegesEnum.Invoice_paymentReminder_write, "Rechnung", "Mahnungen verändern", "Mahnungen verändern", "Mahnungen sind schreibgeschützt", "Mahnungen sind schreibgeschützt");
            // The quote entries ("Angebot") fill slots 54 to 59 and repeat the invoice pattern:
            // overview, create, delete, detail read, detail write and print.
            _data[54] = new AllPrivilegeValues(AllPrivilegesEnum.Quote_read, "Angebot", "Angebotsübersicht anzeigen", "Angebotsübersicht anzeigen", "Angebotsübersicht sperren", "Angebotsübersicht sperren");
            _data[55] = new AllPrivilegeValues(AllPrivilegesEnum.Quote_create, "Angebot", "Angebotserstellung erlauben", "Angebotserstellung erlauben", "Angebotserstellung sperren", "Angebotserstellung sperren");
            _data[56] = new AllPrivilegeValues(AllPrivilegesEnum.Quote_delete, "Angebot", "Angebotslöschung erlauben", "Angebotslöschung erlauben", "Angebotslöschung sperren", "Angebotslöschung sperren");
            _data[57] = new AllPrivilegeValues(AllPrivilegesEnum.Quote_info_read, "Angebot", "Angebotsdetails anzeigen", "Angebotsdetails anzeigen", "Angebotsdetails sperren", "Angebotsdetails sperren");
            _data[58] = new AllPrivilegeValues(AllPrivilegesEnum.Quote_info_write, "Angebot", "Angebotsdetails verändern", "Angebotsdetails verändern", "Angebotsdetails sind schreibgeschützt", "Angebotsdetails sind schreibgeschützt");
            _data[59] = new AllPrivilegeValues(AllPrivilegesEnum.Quote_info_print, "Angebot", "Angebotsdruck erlauben", "Angebotsdruck erlauben", "Angebotsdruck sperren", "Angebotsdruck sperren");
            // The telephone entries ("Telefon") fill slots 60 to 64. They cover sending SMS, the
            // caller list, call notifications, editing call details and starting calls.
            _data[60] = new AllPrivilegeValues(AllPrivilegesEnum.SMS_send_write, "Telefon", "SMS versenden erlauben", "SMS versenden erlauben", "SMS versenden sperren", "SMS versenden sperren");
            _data[61] = new AllPrivilegeValues(AllPrivilegesEnum.Calllog_read, "Telefon", "Anruferliste anzeigen", "Anruferliste anzeigen", "Anruferliste sperren", "Anruferliste sperren");
            _data[62] = new AllPrivilegeValues(AllPrivilegesEnum.Calllog_notifications_read, "Telefon", "Anrufmitteilungen anzeigen", "Anrufmitteilungen anzeigen", "Anrufmitteilungen verbergen", "Anrufmitteilungen verbergen");
            _data[63] = new AllPrivilegeValues(AllPrivilegesEnum.Calllog_callInfo_write, "Telefon", "Anrufdetails verändern", "Anrufdetails verändern", "Anrufdetails sind schreibgeschützt", "Anrufdetails sind schreibgeschützt");
            _data[64] = new AllPrivilegeValues(AllPrivilegesEnum.Calllog_canInitCall, "Telefon", "Anrufinitiierung erlauben", "Anrufinitiierung erlauben", "Anrufinitiierung sperren", "Anrufinitiierung sperren");
            _data[65] = new AllPrivilegeValues(AllPrivilegesEnum.Claire_fileList_read, "Claire", "Claire-Browser anzeigen", "Claire-Browser anzeigen", "Claire-Browser sperren", "Claire-Browser sperren");
            // LiveMap is another "Sonstige" entry, placed between single-entry and warehouse
            // categories rather than next to slots 0 and 1.
            _data[66] = new AllPrivilegeValues(AllPrivilegesEnum.LiveMap_read, "Sonstige", "Live-Map anzeigen", "Live-Map anzeigen", "Live-Map verbergen", "Live-Map verbergen");
            // The warehouse entries ("Warenlager") fill slots 67 to 71. Slot 68 controls a button,
            // while slots 69 to 71 cover creating types, editing types and creating transactions.
            _data[67] = new AllPrivilegeValues(AllPrivilegesEnum.Inventory_read, "Warenlager", "Warenlager anzeigen", "Warenlager anzeigen", "Warenlager verbergen", "Warenlager verbergen");
            _data[68] = new AllPrivilegeValues(AllPrivilegesEnum.Inventory_createNew_general, "Warenlager", "Button \"Neues Inventar\" anzeigen", "Button \"Neues Inventar\" anzeigen", "Button \"Neues Inventar\" ausblenden", "Button \"Neues Inventar\" ausblenden");
            _data[69] = new AllPrivilegeValues(AllPrivilegesEnum.Inventory_createNew_newType, "Warenlager", "Neuen Warenlager-Typen erstellen", "Neuen Warenlager-Typen erstellen", "Neuen Inventar-Typen-Erstellung sperren", "Neuen Inventar-Typen-Erstellung sperren");
            _data[70] = new AllPrivilegeValues(AllPrivilegesEnum.Inventory_createNew_changeType, "Warenlager", "Warenlager-Typen bearbeiten", "Warenlager-Typen bearbeiten", "Inventar-Typ-Bearbeitung sperren", "Inventar-Typ-Bearbeitung sperren");
            _data[71] = new AllPrivilegeValues(AllPrivilegesEnum.Inventory_createNew_TA, "Warenlager", "Warenlager Transaktion erstellen", "Warenlager Transaktion erstellen", "Warenlager Transaktionserstellung sperren", "Warenlager Transaktionserstellung sperren");
            // Machina_* entries use the category "Werkzeuge". This is another case where category
            // and member name prefix differ.
            _data[72] = new AllPrivilegeValues(AllPrivilegesEnum.Machina_read, "Werkzeuge", "Werkzeuge anzeigen", "Werkzeuge anzeigen", "Werkzeuge verbergen", "Werkzeuge verbergen");
            _data[73] = new AllPrivilegeValues(AllPrivilegesEnum.Machina_createNew, "Werkzeuge", "Werkzeuge: Button \"Neues Objekt\" anzeigen", "Werkzeuge: Button \"Neues Objekt\" anzeigen", "Werkzeuge: Button \"Neues Objekt\" verbergen", "Werkzeuge: Button \"Neues Objekt\" verbergen");
            _data[74] = new AllPrivilegeValues(AllPrivilegesEnum.Machina_edit_write, "Werkzeuge", "Werkzeuge: Bearbeitung erlauben", "Werkzeuge: Bearbeitung erlauben", "Werkzeuge: Bearbeitung sperren", "Werkzeuge: Bearbeitung sperren");
            // The employee entries ("Mitarbeiter") fill slots 75 to 84. Slot 75 covers one's own
            // master data, while the later slots cover other employees' data, buttons and
            // sub-tabs.
            _data[75] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_owndata_read, "Mitarbeiter", "Eigene Stammdaten anzeigen", "Eigene Stammdaten anzeigen", "Eigene Stammdaten ausblenden", "Eigene Stammdaten ausblenden");
            _data[76] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_read, "Mitarbeiter", "Mitarbeiter-Stammdaten anzeigen", "Mitarbeiter-Stammdaten anzeigen", "Mitarbeiter-Stammdaten ausblenden", "Mitarbeiter-Stammdaten ausblenden");
            _data[77] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_create, "Mitarbeiter", "Button \"Neuer Mitarbeiter\" einblenden", "Button \"Neuer Mitarbeiter\" einblenden", "Button \"Neuer Mitarbeiter\" ausblenden", "Button \"Neuer Mitarbeiter\" ausblenden");
            _data[78] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_write, "Mitarbeiter", "Mitarbeiter-Stammdaten: Allgemein Schreibrechte erlauben", "Mitarbeiter-Stammdaten: Allgemein Schreibrechte erlauben", "Mitarbeiter-Stammdaten: Allgemein Schreibrechte verbieten", "Mitarbeiter-Stammdaten: Allgemein Schreibrechte verbieten");
            _data[79] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_createAtlas, "Mitarbeiter", "Button \"Atlas-Account erstellen\" anzeigen", "Button \"Atlas-Account erstellen\" anzeigen", "Button \"Atlas-Account erstellen\" nicht anzeigen", "Button \"Atlas-Account erstellen\" nicht anzeigen");
            _data[80] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_worktimedocu_read, "Mitarbeiter", "Button \"Stundendokumentation\" anzeigen", "Button \"Stundendokumentation\" anzeigen", "Button \"Stundendokumentation\" nicht anzeigen", "Button \"Stundendokumentation\" nicht anzeigen");
            // The label limits this entry to other employees ("bei fremden MA"). The member name
            // does not carry that distinction.
            _data[81] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_resetPassword, "Mitarbeiter", "Button \"Passwort zurücksetzen\" bei fremden MA anzeigen", "Button \"Passwort zurücksetzen\" bei fremden MA anzeigen", "Button \"Passwort zurücksetzen\" bei fremden MA nicht anzeigen", "Button \"Passwort zurücksetzen\" bei fremden MA nicht anzeigen");
            _data[82] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_banking_read, "Mitarbeiter", "Bankdetails einblenden", "Bankdetails einblenden", "Bankdetails ausblenden", "Bankdetails ausblenden");
            _data[83] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_bankingWages_read, "Mitarbeiter", "Unterreiter \"Bank/Löhne\" anzeigen", "Unterreiter \"Bank/Löhne\" anzeigen", "Unterreiter \"Bank/Löhne\" sperren", "Unterreiter \"Bank/Löhne\" sperren");
            _data[84] = new AllPrivilegeValues(AllPrivilegesEnum.Employee_data_general, "Mitarbeiter", "Unterreiter \"Allgemeines\" anzeigen", "Unterreiter \"Allgemeines\" anzeigen", "Unterreiter \"Allgemeines\" sperren", "Unterreiter \"Allgemeines\" sperren");
            // The "WICW" group fills slots 85 to 87. Slots 86 and 87 deal with other employees'
            // table view: viewing it, and submitting in it.
            _data[85] = new AllPrivilegeValues(AllPrivilegesEnum.Wicw_graph_read, "WICW", "Grafisches WICA anzeigen", "Grafisches WICA anzeigen", "Grafisches WICW ausblenden", "Grafisches WICW ausblenden");
            _data[86] = new AllPrivilegeValues(AllPrivilegesEnum.Wicw_table_foreign_read, "WICW", "Tabellenansicht anderer MA erlauben", "Tabellenansicht anderer MA erlauben", "Tabellenansicht anderer MA sperren", "Tabellenansicht anderer MA sperren");
            _data[87] = new AllPrivilegeValues(AllPrivilegesEnum.Wicw_table_foreign_write, "WICW", "Abschicken in Tabellenansicht anderer MA erlauben", "Abschicken in Tabellenansicht anderer MA erlauben", "Abschicken in Tabellenansicht anderer MA verbieten", "Abschicken in Tabellenansicht anderer MA verbieten");
            // The wage entries ("Löhne") fill slots 88 to 92. Slot 92 uses the prefix Wage_ rather
            // than Wages_ but still belongs to "Löhne".
            _data[88] = new AllPrivilegeValues(AllPrivilegesEnum.Wages_list_foreign_read, "Löhne", "Löhne anzeigen", "Löhne anzeigen", "Löhne ausblenden", "Löhne ausblenden");
            _data[89] = new AllPrivilegeValues(AllPrivilegesEnum.Wages_data_foreign_create, "Löhne", "Lohnabrechnungen erstellen", "Lohnabrechnungen erstellen", "Lohnabrechnungserstellung verbieten", "Lohnabrechnungserstellung verbieten");
            _data[90] = new AllPrivilegeValues(AllPrivilegesEnum.Wages_data_foreign_write, "Löhne", "Lohnabrechnungen bearbeiten", "Lohnabrechnungen bearbeiten", "(Nachträgliche) Lohnabrechnungsänderungen verbieten", "(Nachträgliche) Lohnabrechnungsänderungen verbieten");
            _data[91] = new AllPrivilegeValues(AllPrivilegesEnum.Wages_data_foreign_read, "Löhne", "Lohnabrechnungen: Details anzeigen", "Lohnabrechnungen: Details anzeigen", "Keine Lohnabrechnungsdetails anzeigen", "Keine Lohnabrechnungsdetails anzeigen");
            _data[92] = new AllPrivilegeValues(AllPrivilegesEnum.Wage_list_show_inactiveE, "Löhne", "Lohnabrechnungen: Inaktive Mitarbeiter anzeigen erlauben", "Lohnabrechnungen: Inaktive Mitarbeiter anzeigen erlauben", "Lohnabrechnungen: Inaktive Mitarbeiter anzeigen verbieten", "Lohnabrechnungen: Inaktive Mitarbeiter anzeigen verbieten");
            // The category string here is "sv net", with a space, while the positive labels write
            // "sv.net". Grouping by Category has to match the exact "sv net" text.
            _data[93] = new AllPrivilegeValues(AllPrivilegesEnum.Svnet_read, "sv net", "sv.net anzeigen", "sv.net anzeigen", "sv net ausblenden", "sv net ausblenden");
            _data[94] = new AllPrivilegeValues(AllPrivilegesEnum.Svnet_write, "sv net", "sv.net: Button \"Abschicken\" anzeigen", "sv.net: Button \"Abschicken\" anzeigen", "Button \"Abschicken\" nicht anzeigen", "Button \"Abschicken\" nicht anzeigen");
            _data[95] = new AllPrivilegeValues(AllPrivilegesEnum.Svlfg_read, "SVLFG", "SVLFG anzeigen", "SVLFG anzeigen", "SVLFG nicht anzeigen", "SVLFG nicht anzeigen");
            // The absence entries ("Ausfälle") fill slots 96 to 98. They cover viewing other
            // people's absences, the context menu, and reporting absences for other employees.
            _data[96] = new AllPrivilegeValues(AllPrivilegesEnum.Absences_foreign_read, "Ausfälle", "Fremde Ausfälle anzeigen", "Fremde Ausfälle anzeigen", "Fremde Ausfälle ausblenden", "Fremde Ausfälle ausblenden");
            _data[97] = new AllPrivilegeValues(AllPrivilegesEnum.Absences_ctx_menu, "Ausfälle", "Kontextmenü erlauben", "Kontextmenü erlauben", "Kontextmenü sperren", "Kontextmenü sperren");
            _data[98] = new AllPrivilegeValues(AllPrivilegesEnum.Absences_foreign_create, "Ausfälle", "Ausfall für andere Mitarbeiter melden erlauben", "Ausfall für andere Mitarbeiter melden erlauben", "Ausfallmeldung für andere Mitarbeiter verbieten", "Ausfallmeldung für andere Mitarbeiter verbieten");
            // The job-application entries ("Bewerbungen") fill slots 99 to 102. The four-week age
            // in slot 100 appears only in the label text; nothing in this class computes or
            // enforces it.
            _data[99] = new AllPrivilegeValues(AllPrivilegesEnum.JobApplications_read, "Bewerbungen", "Bewerbungen anzeigen", "Bewerbungen anzeigen", "Bewerbungen ausblenden", "Bewerbungen ausblenden");
            _data[100] = new AllPrivilegeValues(AllPrivilegesEnum.JobApplications_older_read, "Bewerbungen", "Bewerbungen älter als 4 Wochen anzeigen", "Bewerbungen älter als 4 Wochen anzeigen", "Bewerbungen älter als 4 Wochen nicht anzeigen", "Bewerbungen älter als 4 Wochen nicht anzeigen");
            _data[101] = new AllPrivilegeValues(AllPrivilegesEnum.JobApplications_status_write, "Bewerbungen", "Bewerbungen: Gelesen, Flag und Status bearbeitbar", "Bewerbungen: Gelesen, Flag und Status bearbeitbar", "Bewerbungen: Gelesen, Flag und Status sind schreibgeschützt", "Bewerbungen: Gelesen, Flag und Status sind schreibgeschützt");
            _data[102] = new AllPrivilegeValues(AllPrivilegesEnum.JobApplications_write, "Bewerbungen", "Bewerbungen: Daten bearbeiten", "Bewerbungen: Daten bearbeiten", "Bewerbungen: Schreibgeschützt", "Bewerbungen: Schreibgeschützt");
            // "Einsätze" starts here with slots 103 and 104 and continues at slots 106 and 107,
            // with a "Flyer" entry between them.
            _data[103] = new AllPrivilegeValues(AllPrivilegesEnum.Assignments_done_foreign_read, "Einsätze", "Fremde Einsatzdetails anzeigen", "Fremde Einsatzdetails anzeigen", "Fremde Einsatzdetails ausblenden", "Fremde Einsatzdetails ausblenden");
            _data[104] = new AllPrivilegeValues(AllPrivilegesEnum.Assignments_done_write, "Einsätze", "Einsätze bearbeiten", "Einsätze bearbeiten", "Einsätze sind schreibgeschützt", "Einsätze sind schreibgeschützt");
            // Categories interleave around this point: slot 105 is "Flyer", slots 106 and 107 are
            // "Einsätze", and slot 108 is "Flyer" again. Flyer_list_read at slot 107 is therefore
            // grouped under "Einsätze" despite its prefix.
            _data[105] = new AllPrivilegeValues(AllPrivilegesEnum.Flyer_old_foreign_read, "Flyer", "Fremde Austeilungen anzeigen", "Fremde Austeilungen anzeigen", "Fremde Austeilungen ausblenden", "Fremde Austeilungen ausblenden");
            _data[106] = new AllPrivilegeValues(AllPrivilegesEnum.Assignments_print_list, "Einsätze", "\"Auftragsliste drucken\" einblenden", "\"Auftragsliste drucken\" einblenden", "\"Auftragsliste drucken\" ausblenden", "\"Auftragsliste drucken\" ausblenden");
            _data[107] = new AllPrivilegeValues(AllPrivilegesEnum.Flyer_list_read, "Einsätze", "Flyer anzeigen", "Flyer anzeigen", "Flyer ausblenden", "Flyer ausblenden");
            _data[108] = new AllPrivilegeValues(AllPrivilegesEnum.Flyer_list_atlasButton, "Flyer", "Button \"Atlas anzeigen/bearbeiten\" anzeigen", "Button \"Atlas anzeigen/bearbeiten\" anzeigen", "Button \"Atlas anzeigen/bearbeiten\" ausblenden", "Button \"Atlas anzeigen/bearbeiten\" ausblenden");
            // The franchise-invoice entry is placed in "Sonstige" rather than "Rechnung", even
            // though its labels concern invoices.
            _data[109] = new AllPrivilegeValues(AllPrivilegesEnum.Finance_list_franchiseInvoices_read, "Sonstige", "Franchise-Rechnungen anzeigen", "Franchise-Rechnungen anzeigen", "Franchise-Rechnungen ausblenden", "Franchise-Rechnungen ausblenden");
            // The checklist-template entry returns to "Auftrag" at slot 110, far from slots 13 to
            // 31, so a list sorted by slot splits that category.
            _data[110] = new AllPrivilegeValues(AllPrivilegesEnum.Assignments_checklistTemplate_edit, "Auftrag", "Checklistvorlagen bearbeiten", "Checklistvorlagen bearbeiten", "Checklistvorlagen sind schreibgeschützt", "Checklistvorlagen sind schreibgeschützt");
            // The "Emily" entries fill slots 111 to 113. They cover viewing, viewing past months,
            // and editing.
            _data[111] = new AllPrivilegeValues(AllPrivilegesEnum.Emily_Atlas_read, "Emily", "Atlas in Emily anzeigen", "Atlas in Emily anzeigen", "Atlas ist in Emily ausgeblendet", "Atlas ist in Emily ausgeblendet");
            _data[112] = new AllPrivilegeValues(AllPrivilegesEnum.Emily_Atlas_past_read, "Emily", "Letzte Monate in Atlas in Emily anzeigen", "Letzte Monate in Atlas in Emily anzeigen", "Letzte Monate in Atlas sind in Emily ausgeblendet", "Letzte Monate in Atlas sind in Emily ausgeblendet");
            // This is the last filled slot. The constructor therefore needs at least 114 enum
            // members to avoid an out-of-range assignment. Any member with an integer value of 114
            // or more gets null from Get and appears as null in AllInfo.
            _data[113] = new AllPrivilegeValues(AllPrivilegesEnum.Emily_Atlas_write, "Emily", "Atlas in Emily bearbeiten", "Atlas in Emily bearbeiten", "Atlas ist in Emily schreibgeschützt", "Atlas ist in Emily schreibgeschützt");
        }
    }
    
    
}
