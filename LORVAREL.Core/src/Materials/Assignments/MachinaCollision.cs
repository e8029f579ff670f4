/*
 * Describes, for each machine, what collides with a requested time span: assignments that use the
 * machine and other actions, read from XML. It follows the layout of the employee collisions in
 * Auftragskollision, but it has no absence section, keys each node by an integer machine ID and
 * resolves the employee of every assignment entry separately. FromXmlString loads the text and
 * passes the root element to FromXml, which builds one MachinaCollision for each child of the
 * root.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using System.Collections.Generic;
    using Core.Materials.Customer;
    using Core.Materials.Employee;
    using Core.Util;
    using Core.Values;
    using Core.Values.Employee;
    using System.Xml;

    public class MachinaCollision
    {
        /// <summary>
        /// One assignment booked on the machine, carrying the machine ID of its parent node.
        /// </summary>
        public class MachinaAssignmentCollision : IObjectAssignmentCollision
        {
            public int Auftragsnummer { get; set; }
            public DateTime Start { get; set; }
            public DateTime Ende { get; set; }

            public IMitarbeiterEinfach Mitarbeiter { get; set; }
            public IKundeEinfach Kunde { get; set; }
            public int MachinaID { get; set; }
        }

        public int MachinaID { get; private set; }
        public Zeitraum ActionTimeInterval { get; private set; }
        public IEnumerable<MachinaAssignmentCollision> Assignments { get; private set; }
        public IEnumerable<Zeitraum> OtherActions { get; private set; }

        public MachinaCollision(int macid, Zeitraum auftragszeitraum,
                IEnumerable<MachinaAssignmentCollision> aufträge,
                IEnumerable<Zeitraum> andereAktionen)
        {
            MachinaID = macid;
            ActionTimeInterval = auftragszeitraum;
            Assignments = aufträge;
            OtherActions = andereAktionen;
        }



        public static List<MachinaCollision> FromXmlString(Zeitraum auftragszeitraum, string str, Func<Mitarbeiternummer, IMitarbeiterEinfach> mMapper, Func<Kundennummer, IKundeEinfach> kMapper)
        {
            XmlDocument doc = new XmlDocument();
            // No resolver is set, so external resources referenced from the XML are not loaded;
            // the last node of the document serves as the root.
            doc.XmlResolver = null;
            doc.LoadXml(str);
            var root = doc.LastChild;

            return FromXml(auftragszeitraum, root, mMapper, kMapper);
        }

        public static List<MachinaCollision> FromXml(Zeitraum auftragszeitraum, XmlNode root, Func<Mitarbeiternummer, IMitarbeiterEinfach> mMapper, Func<Kundennummer, IKundeEinfach> kMapper)
        {
            var rt = new List<MachinaCollision>();
            foreach (XmlNode child in root.ChildNodes)
            {
                // Attribute n is the machine ID; a missing attribute throws
                // NullReferenceException, and a non-numeric one throws FormatException.
                int macid = int.Parse(child.Attributes["n"].Value);
                List<MachinaAssignmentCollision> aufträge = new List<MachinaAssignmentCollision>();
                List<Zeitraum> andereAufträge = new List<Zeitraum>();

                foreach (XmlNode p in child.ChildNodes)
                {
                    // Only Af and W sections are read; As and any other child are ignored.
                    if (p.Name == "Af") // Aufträge
                    {
                        foreach (XmlNode ausnode in p.ChildNodes)
                        {
                            Zeitraum zeitraum = new Zeitraum(Converter.MySQLDateToDateTime(ausnode.Attributes["v"].Value), Converter.MySQLDateToDateTime(ausnode.Attributes["b"].Value));

                            // Attributes k, n and m give the customer number, the assignment
                            // number and the employee number. Both mappers run once per entry, so
                            // the same employee may be resolved several times.
                            IKundeEinfach kunde = kMapper(Kundennummer.Parse(ausnode.Attributes["k"].Value));
                            int aunr = int.Parse(ausnode.Attributes["n"].Value);
                            var mitarbeiter = mMapper(Mitarbeiternummer.Parse(ausnode.Attributes["m"].Value));

                            MachinaAssignmentCollision auftrag = new MachinaAssignmentCollision()
                            {
                                Auftragsnummer = aunr,
                                Start = zeitraum.Startdatum,
                                Ende = zeitraum.Enddatum,
                                Kunde = kunde,
                                Mitarbeiter = mitarbeiter,
                                MachinaID = macid
                            };
                            aufträge.Add(auftrag);
                        }
                    }
                    else if (p.Name == "W") // andere Aktionen
                    {
                        foreach (XmlNode ausnode in p.ChildNodes)
                        {
                            // Attributes v and b hold the start and the end as MySQL date strings.
                            Zeitraum zeitraum = new Zeitraum(Converter.MySQLDateToDateTime(ausnode.Attributes["v"].Value), Converter.MySQLDateToDateTime(ausnode.Attributes["b"].Value));
                            andereAufträge.Add(zeitraum);
                        }
                    }
                }

                // Every collision gets the same requested span, even for a machine with no
                // entries.
                MachinaCollision kol = new MachinaCollision(macid, auftragszeitraum, aufträge, andereAufträge);
                rt.Add(kol);
            }
            return rt;
        }
    }
}
