using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;

namespace LORVAREL.Core.Materials.Phone
{
    /// <summary>
    /// Erweiterte Klasse um normalen SipgateCall um relevanten Kunden/MA
    /// </summary>
    public class ExtendedCall : SipgateCall
    {
        /// <summary>
        /// Setzt den Kunden, des Anrufes
        /// </summary>
        public IKunde Customer { get; set; }
        /// <summary>
        /// Setzt den betreuenden Mitarbeiter
        /// </summary>
        public IMitarbeiter Employee { get; set; }
        /// <summary>
        /// Gesprächsergebnis
        /// </summary>
        public bool CommunicationSuccessfull { get; set; }

        /// <summary>
        /// This copies every SipgateCall field through the base constructor, so a null call throws
        /// before any of the extra fields are set.
        /// </summary>
        public ExtendedCall(SipgateCall call, IKunde customer, IMitarbeiter employee) : base(call.ID, call.Office, call.CallFromNumber, call.CallToNumber, call.User, call.Direction, call.CallTime, call.AnswerTime, call.HangupTime, call.HangupCause, call.Priority, call.FollowUp, call.Notes, call.NoteLinks)
        {
            Customer = customer;
            Employee = employee;
            // The outcome is taken from the source call's Successful flag, not from the customer
            // or the employee.
            CommunicationSuccessfull = call.Successful;
        }
    }
}
