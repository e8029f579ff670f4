using LORVAREL.Core.Util;
using LORVAREL.Core.Values;

using System;
using System.Collections.Generic;
using System.Text;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Simple Wiedervorlage
    /// </summary>
    public class SimpleCustomerReminder : ICloneable
    {
        /// <summary>
        /// Simple Wiedervorlage
        /// </summary>
        /// <param name="id"></param>
        /// <param name="customer"></param>
        /// <param name="finished"></param>
        /// <param name="when"></param>
        /// <param name="title"></param>
        /// <param name="note"></param>
        public SimpleCustomerReminder(int id, Kundennummer customer, bool finished, DateTime when, string title, string note)
        {
            ID = id;
            this.Customer = customer;
            this.Finished = finished;
            this.When = when;
            this.Title = title;
            this.Note = note;
        }

        /// <summary>
        /// Booleschwert, ob Wiedervorlage erledigt ist
        /// </summary>
        public bool Finished { get; set; }

        /// <summary>
        /// A value of 0 or below means no database ID has been given yet; see SetID.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Für welchen Kunden?
        /// </summary>
        public Kundennummer Customer { get; set; }

        /// <summary>
        /// Zu welchem Zeitpunkt?
        /// </summary>
        public DateTime When { get; set; }

        /// <summary>
        /// Titel der Wiedervorlage
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Einfache Notiz
        /// </summary>
        public string Note { get; set; }

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Copies the field values into a new reminder with the same ID.
        /// </summary>
        public SimpleCustomerReminder Clone() => new SimpleCustomerReminder(ID, Customer, Finished, When, Title, Note);


        public void SetID(int id)
        {
            // Assigns only while no positive ID is set. Later calls leave an assigned ID
            // unchanged.
            if (ID <= 0)
            {
                ID = id;
            }
        }


        /// <summary>
        /// Erzeugt eine Liste von Wiedervorlagen anhand ihres Datenbankstrings
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static IEnumerable<SimpleCustomerReminder> FromDBString(string v)
        {
            List<SimpleCustomerReminder> reminders = new List<SimpleCustomerReminder>();
            // Null or blank input gives an empty list.
            if (string.IsNullOrWhiteSpace(v)) return reminders;

            // Expects one reminder per line with six comma-separated fields, as ToDBString writes
            // them: ID, customer, finished ("1" or other), date, title, note. A malformed line
            // throws from Parse or the token index.
            string[] entries = v.Split('\n');

            for (int i = 0; i < entries.Length; i++)
            {
                string[] tokens = entries[i].Split(',');

                int j = 0;
                reminders.Add(new SimpleCustomerReminder(
                    int.Parse(tokens[j++]),
                    Kundennummer.Parse(tokens[j++]),
                    tokens[j++] == "1",
                    Converter.MySQLDateToDateTime(tokens[j++]),
                    KodierungsHelper.DecodeSpecialLORVARELChars(tokens[j++]),
                    KodierungsHelper.DecodeSpecialLORVARELChars(tokens[j++])
                ));
            }

            return reminders;
        }

        /// <summary>
        /// Erzeugt den Datenbankstring einer Liste an Wiedervorlagen
        /// </summary>
        /// <param name="reminders"></param>
        /// <returns></returns>
        public static string ToDBString(IEnumerable<SimpleCustomerReminder> reminders)
        {
            StringBuilder sb = new StringBuilder();
            foreach (SimpleCustomerReminder reminder in reminders)
            {
                // Title and Note go through the LORVAREL character encoding, and FromDBString
                // decodes them.
                sb.AppendFormat("{0},{1},{2},{3},{4},{5}\n",
                    reminder.ID,
                    reminder.Customer == null ? "" : reminder.Customer.ToString(),
                    reminder.Finished ? "1" : "0",
                    Converter.DateTimeToMySQLDateTime(reminder.When),
                    KodierungsHelper.EncodeSpecialLORVARELChars(reminder.Title),
                    KodierungsHelper.EncodeSpecialLORVARELChars(reminder.Note));
            }
            // Drops the final newline so splitting on '\n' gives no empty last entry, which
            // int.Parse would reject.
            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }
    }
}
