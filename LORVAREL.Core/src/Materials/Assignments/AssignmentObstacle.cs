namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Core.Materials.Customer;
    using Core.Materials.Employee;
    using Core.Values;
    using Core.Values.Employee;

    /// <summary>
    /// Why an assignment could not be created: the collisions of its employees and of its machines
    /// with the requested period. The server's XML holds under its root an "M" group with one node
    /// per employee (read by Auftragskollision) and an "Mc" group with one node per machine (read
    /// by MachinaCollision); either group may be missing.
    /// </summary>
    public class AssignmentObstacle
    {
        public List<Auftragskollision> EmployeeCollisions { get; }
        public List<MachinaCollision> MachinaCollisions { get; }

        public AssignmentObstacle(List<Auftragskollision> employeeCollisions, List<MachinaCollision> machinaCollisions)
        {
            EmployeeCollisions = employeeCollisions;
            MachinaCollisions = machinaCollisions;
        }

        public static AssignmentObstacle FromXML(string xml, Zeitraum period, Func<Mitarbeiternummer, IMitarbeiterEinfach> mMapper, Func<Kundennummer, IKundeEinfach> kMapper)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            var employees = new List<Auftragskollision>();
            var machines = new List<MachinaCollision>();
            foreach (XmlNode group in doc.LastChild.ChildNodes)
            {
                if (group.Name == "M")
                    employees.AddRange(Auftragskollision.FromXml(period, group, mMapper, kMapper));
                else if (group.Name == "Mc")
                    machines.AddRange(MachinaCollision.FromXml(period, group, mMapper, kMapper));
            }
            return new AssignmentObstacle(employees, machines);
        }
    }
}
