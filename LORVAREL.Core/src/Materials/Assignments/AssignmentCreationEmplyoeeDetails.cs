/*
 * Holds the settings for one employee on a new assignment: the employee, an SMS flag, the tariff,
 * three money amounts and notes. Equality and hashing identify the employee by Mitarbeiternummer
 * rather than by reference. UnbindIdentityObjects copies the settings without the employee and can
 * zero the arrival fee and the travel bonus. IsComplete then reports that copy as incomplete until
 * an employee is set again.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;

namespace LORVAREL.Core.Materials.Assignments
{
    /// <summary>
    /// Details des Mitarbeiters, welcher einem Auftrag zugewiesen wird. Inkl. Informationen über das Preisblatt und die einzelnen Preise des Mitarbeiters.
    /// </summary>
    public class AssignmentCreationEmplyoeeDetails : IEquatable<AssignmentCreationEmplyoeeDetails>
    {
        public IMitarbeiterEinfach Employee { get; set; }
        public bool SendSMS { get; set; }
        public Tariff Tariff { get; set; }
        public Money ArrivalFeeForCustomer { get; set; }
        public Money TravelBonusForEmployee { get; set; }
        public Money Bonus { get; set; }
        public string EmployeeNotes { get; set; }

        public AssignmentCreationEmplyoeeDetails(IMitarbeiterEinfach employee, bool sendSMS, Tariff tariff,
            Money arrivalFeeForCustomer, Money travelBonusForEmployee, Money bonus, string employeeNotes)
        {
            Employee = employee;
            SendSMS = sendSMS;
            Tariff = tariff;
            ArrivalFeeForCustomer = arrivalFeeForCustomer;
            TravelBonusForEmployee = travelBonusForEmployee;
            Bonus = bonus;
            EmployeeNotes = employeeNotes;
        }

        public static bool IsComplete(AssignmentCreationEmplyoeeDetails item)
        {
            // Only a null item or a missing employee counts as incomplete; a null tariff, notes or
            // amounts do not.
            return item != null && item.Employee != null;
        }

        public static AssignmentCreationEmplyoeeDetails UnbindIdentityObjects(AssignmentCreationEmplyoeeDetails item, bool clearCallOutFees)
        {
            // item must not be null. The employee is always dropped, while tariff, bonus, notes
            // and the SMS flag are carried over unchanged.
            return new AssignmentCreationEmplyoeeDetails(null, item.SendSMS, item.Tariff, clearCallOutFees ? Money.Zero : item.ArrivalFeeForCustomer,
                clearCallOutFees ? Money.Zero : item.TravelBonusForEmployee, item.Bonus, item.EmployeeNotes);
        }

        public override bool Equals(object obj)
        {
            // A null or an object of another type turns into null here, so the comparison yields
            // false.
            return Equals(obj as AssignmentCreationEmplyoeeDetails);
        }

        public bool Equals(AssignmentCreationEmplyoeeDetails other)
        {
            return other != null &&
                   Employee?.Mitarbeiternummer == other.Employee?.Mitarbeiternummer &&
                   SendSMS == other.SendSMS &&
                   Tariff == other.Tariff &&
                   ArrivalFeeForCustomer == other.ArrivalFeeForCustomer &&
                   TravelBonusForEmployee == other.TravelBonusForEmployee &&
                   Bonus == other.Bonus &&
                   EmployeeNotes == other.EmployeeNotes;
        }

        public override int GetHashCode()
        {
            // Multiplications wrap silently in the default unchecked context. Equal objects get
            // equal hashes because the same fields as in Equals are used.
            int hashCode = 1808077062;
            hashCode = hashCode * -1521134295 + Employee?.Mitarbeiternummer.GetHashCode() ?? 0;
            hashCode = hashCode * -1521134295 + SendSMS.GetHashCode();
            hashCode = hashCode * -1521134295 + Tariff.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<Money?>.Default.GetHashCode(ArrivalFeeForCustomer);
            hashCode = hashCode * -1521134295 + EqualityComparer<Money?>.Default.GetHashCode(TravelBonusForEmployee);
            hashCode = hashCode * -1521134295 + EqualityComparer<Money>.Default.GetHashCode(Bonus);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(EmployeeNotes);
            return hashCode;
        }

        public static bool operator ==(AssignmentCreationEmplyoeeDetails details1, AssignmentCreationEmplyoeeDetails details2)
        {
            // The default comparer treats two nulls as equal and one null as unequal, then calls
            // Equals(AssignmentCreationEmplyoeeDetails) without re-entering this operator.
            return EqualityComparer<AssignmentCreationEmplyoeeDetails>.Default.Equals(details1, details2);
        }

        public static bool operator !=(AssignmentCreationEmplyoeeDetails details1, AssignmentCreationEmplyoeeDetails details2)
        {
            return !(details1 == details2);
        }
    }
}
