/*
 * Describes, for each employee, what collides with a requested time span: absences, other
 * assignments and other actions, all read from an XML document. FromXmlString parses the text and
 * hands the root element to FromXml, which builds one Auftragskollision for each child node of the
 * root. The two mapper functions supplied by the caller turn the employee and customer numbers in
 * the XML into objects, and every result carries the same requested span.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using System.Collections.Generic;
    using Core.Materials.Employee;
    using Core.Values.Assignments;
    using Core.Materials.Absence;
    using Core.Values.Employee;
    using Core.Util;
    using System.Xml;
    using Core.Values;
    using Core.Materials.Customer;

    public class Auftragskollision
    {
        /// <summary>
        /// One colliding assignment with its time span, its customer and the employee of the
        /// enclosing collision.
        /// </summary>
        public class AuftragKoll : IObjectAssignmentCollision
        {
            public int Auftragsnummer { get; set; }
            public DateTime Start { get; set; }
            public DateTime Ende { get; set; }

            public IMitarbeiterEinfach Mitarbeiter { get; set; }
            public IKundeEinfach Kunde { get; set; }
        }

        public IMitarbeiterEinfach Mitarbeiter { get; private set; }
        public Zeitraum AktionsZeitraum { get; private set; }
        public IEnumerable<AusfallEinfach> Ausfälle { get; private set; }
        public IEnumerable<AuftragKoll> Aufträge { get; private set; }
        public IEnumerable<Zeitraum> AndereAktionen { get; private set; }

        public Auftragskollision(IMitarbeiterEinfach mitartbeiter, Zeitraum auftragszeitraum,
                IEnumerable<AusfallEinfach> ausfälle, IEnumerable<AuftragKoll> aufträge,
                IEnumerable<Zeitraum> andereAktionen)
        {
            Mitarbeiter = mitartbeiter;
            AktionsZeitraum = auftragszeitraum;
            Ausfälle = ausfälle;
            Aufträge = aufträge;
            AndereAktionen = andereAktionen;
        }

        public static List<Auftragskollision> FromXmlString(Zeitraum auftragszeitraum, string str, Func<Mitarbeiternummer, IMitarbeiterEinfach> mMapper, Func<Kundennummer, IKundeEinfach> kMapper)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external resources referenced from the XML are not loaded
            // during parsing.
            doc.XmlResolver = null;
            doc.LoadXml(str);
            // The last node of the document is used as the root, so a leading XML declaration is
            // skipped.
            var root = doc.LastChild;

            return FromXml(auftragszeitraum, root, mMapper, kMapper);
        }

        public static List<Auftragskollision> FromXml(Zeitraum auftragszeitraum, XmlNode root, Func<Mitarbeiternummer, IMitarbeiterEinfach> mMapper, Func<Kundennummer, IKundeEinfach> kMapper)
        {
            var rt = new List<Auftragskollision>();
            foreach (XmlNode child in root.ChildNodes)
            {
                // Attribute n holds the employee number. The mapper is called once per employee
                // node, and all entries below that node share its result. If the attribute is
                // missing, Attributes returns null and .Value throws NullReferenceException.
                IMitarbeiterEinfach mitarbeiter = mMapper(Mitarbeiternummer.Parse(child.Attributes["n"].Value));
                List<AusfallEinfach> ausfälle = new List<AusfallEinfach>();
                List<AuftragKoll> aufträge = new List<AuftragKoll>();
                List<Zeitraum> andereAufträge = new List<Zeitraum>();

                // Only sections named As, Af and W are read, and any other child is ignored. A
                // repeated section appends to the same list.
                foreach (XmlNode p in child.ChildNodes)
                {
                    if (p.Name == "As") // Ausfälle
                    {
                        foreach (XmlNode ausnode in p.ChildNodes)
                        {
                            // Each entry gives its start in v and its end in b, both as MySQL date
                            // strings.
                            Zeitraum zeitraum = new Zeitraum(Converter.MySQLDateToDateTime(ausnode.Attributes["v"].Value), Converter.MySQLDateToDateTime(ausnode.Attributes["b"].Value));
                            AusfallEinfach.Ausfallstatus status = AusfallEinfach.Ausfallstatus.FromString(ausnode.Attributes["s"].Value);
                            AusfallEinfach aus = new AusfallEinfach(mitarbeiter, zeitraum, status);
                            ausfälle.Add(aus);
                        }
                    }
                    else if (p.Name == "Af") // Aufträge
                    {
                        foreach (XmlNode ausnode in p.ChildNodes)
                        {
                            Zeitraum zeitraum = new Zeitraum(Converter.MySQLDateToDateTime(ausnode.Attributes["v"].Value), Converter.MySQLDateToDateTime(ausnode.Attributes["b"].Value));

                            // Attribute k is the customer number, which kMapper resolves; n is the
                            // assignment number and must parse as an int.
                            IKundeEinfach kunde = kMapper(Kundennummer.Parse(ausnode.Attributes["k"].Value));
                            int aunr = int.Parse(ausnode.Attributes["n"].Value);

                            AuftragKoll auftrag = new AuftragKoll()
                            {
                                Auftragsnummer = aunr,
                                Start = zeitraum.Startdatum,
                                Ende = zeitraum.Enddatum,
                                Kunde = kunde,
                                Mitarbeiter = mitarbeiter
                            };
                            aufträge.Add(auftrag);
                        }
                    }
                    else if (p.Name == "W") // andere Aktionen
                    {
                        foreach (XmlNode ausnode in p.ChildNodes)
                        {
                            Zeitraum zeitraum = new Zeitraum(Converter.MySQLDateToDateTime(ausnode.Attributes["v"].Value), Converter.MySQLDateToDateTime(ausnode.Attributes["b"].Value));
                            andereAufträge.Add(zeitraum);
                        }
                    }
                }

                // An employee node without sections still yields a collision with three empty
                // lists.
                Auftragskollision kol = new Auftragskollision(mitarbeiter, auftragszeitraum, ausfälle, aufträge, andereAufträge);
                rt.Add(kol);
            }
            return rt;
        }
    }
}
