/*
 * Holds one flyer distribution assigned to an employee with its area and notes, plus settable
 * flag, flyer count and distance to the user.
 */
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.FlyerDistribution;
using System;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class Distribution
    {
        public int ID { get; }
        public IMitarbeiterEinfach Employee { get; }
        public string Notes { get; }
        public DistributionArea Area { get; }

        public DistributionFlag Flag { get; set; }

        public int FlyerCount { get; set; }

        public double DistanceToUser { get; set; }

        /// <summary>
        /// Needs at least three polygon points, since two or fewer cannot enclose an area.
        /// </summary>
        public bool HasEffectiveArea => Area.Polygon.Count > 2;

        /// <summary>
        /// Employee and area are required and throw ArgumentNullException when null; notes may be
        /// null.
        /// </summary>
        public Distribution(int id, IMitarbeiterEinfach employee, string notes, DistributionArea area)
        {
            ID = id;
            Employee = employee ?? throw new ArgumentNullException(nameof(employee));
            Notes = notes;
            Area = area ?? throw new ArgumentNullException(nameof(area));
        }
    }
}
