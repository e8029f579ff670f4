/*
 * Keeps an ID-keyed cache of calls fetched from LORVARELConnection.GetCallLog and links each call
 * to a customer and an employee by its external number. SupplyEmployeeList and SupplyCustomerList
 * rebuild number-keyed lookup tables and relink every cached call. LoadCalls uses the same tables
 * for new calls, so supplying the lists first lets new calls get their links when they are
 * created. Unsuccessful calls are grouped per external number until a successful call from that
 * number marks the whole group successful. LastUpdate starts fourteen days back and moves forward
 * after each non-empty fetch.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LORVAREL.Core.Model
{
	public class CallLogModel
	{
        private Random random;
		public DateTime LastUpdate
		{
			get;
			private set;
		} = DateTime.Now - new TimeSpan(14, 0, 0, 0);

		/// <summary>
		/// Reverses the dictionary's enumeration order and re-enumerates Calls on every access.
		/// </summary>
		public IEnumerable<ExtendedCall> CallsReverse
		{
			get => Calls.Values.Reverse();
		}

		public Dictionary<int, ExtendedCall> Calls 
		{ 
			get; 
		} = new Dictionary<int, ExtendedCall>();

		/// <summary>
		/// Keys are phone numbers in international form with '+' trimmed from both ends, so they
		/// compare directly with call.Extern; rebuilt by SupplyCustomerList.
		/// </summary>
		private Dictionary<string, IKunde>					customers				= new Dictionary<string, IKunde>();
		private Dictionary<string, IMitarbeiter>			employees				= new Dictionary<string, IMitarbeiter>();
		/// <summary>
		/// Unsuccessful calls per external number, held until a successful call from that number
		/// clears them.
		/// </summary>
		private Dictionary<string, List<ExtendedCall>>      unansweredCalls			= new Dictionary<string, List<ExtendedCall>>();
	    private string[] numbers = { "123456789", "3636363636", "000444555", "123123123", "789987789987" };
        private string[] notes = { "Test", "Hi Sam", "Es war einmal vor langer Zeit in einer weit, weit entfernten Galaxis", "", "", "" };



        public CallLogModel()
	    {
            random = new Random((int)DateTime.Now.Ticks);
	    }

		public void SupplyEmployeeList(IEnumerable<IMitarbeiter> employeesExtended)
		{
			// A null list leaves the table and every existing link unchanged.
			if (employeesExtended != null)
			{
				employees.Clear();
				foreach (IMitarbeiter employee in employeesExtended)
				{
					if (!string.IsNullOrWhiteSpace(employee.Telefon))
					{
						Telefonnummer telefonnummer = Telefonnummer.GibTelefonnummer(employee.Telefon);
						// If two employees share a number, the one later in the list wins.
						employees[telefonnummer.AddInternationalDialingCodeAndClean().Trim('+')] = employee;
					}

					if (!string.IsNullOrWhiteSpace(employee.Telefon2))
					{
						Telefonnummer telefonnummer = Telefonnummer.GibTelefonnummer(employee.Telefon2);
						employees[telefonnummer.AddInternationalDialingCodeAndClean().Trim('+')] = employee;
					}

				}

				// Relinks cached calls against the new table; a call whose number is no longer
				// listed gets a null employee.
				foreach (ExtendedCall call in Calls.Values)
				{
					if (!employees.TryGetValue(call.Extern, out IMitarbeiter employee))
					{
						employee = null;
					}
					call.Employee = employee;
				}
			}
		}

		public void SupplyCustomerList(List<IKunde> extendedCustomerList)
		{
			if (extendedCustomerList != null)
			{
				customers.Clear();
				foreach (var customer in extendedCustomerList)
				{
					foreach (var number in customer.Telefon)
					{
						// A number that fails to normalize is skipped, so one bad entry does not
						// abort the rest of the list.
						try
						{
							customers[number.Telefonnummer.AddInternationalDialingCodeAndClean().Trim('+')] = customer;
						}
						catch (Exception)
						{
						}
					}
				}

				foreach (ExtendedCall call in Calls.Values)
				{
					if (!customers.TryGetValue(call.Extern, out IKunde customer))
					{
						customer = null;
					}
					call.Customer = customer;
				}
			}
		}

		public async Task LoadCalls(UserRank rank)
		{
            // Asks for at most 1000 calls since LastUpdate; Item1 becomes the next LastUpdate and
            // Item2 holds the calls.
            var result = await LORVARELConnection.GetCallLog(rank, LastUpdate, 1000);

            var calls = result.Item2.ToList();
            foreach (SipgateCall call in calls)
            {
                if (!customers.TryGetValue(call.Extern, out IKunde customer))
                {
                    customer = null;
                }

                if (!employees.TryGetValue(call.Extern, out IMitarbeiter employee))
                {
                    employee = null;
                }

                // A known ID is updated in place, so the same instance and its customer and
                // employee links are kept.
                if (Calls.TryGetValue(call.ID, out ExtendedCall extCall))
                {
                    // A call first stored as failed and now reported successful also marks its
                    // number's pending unanswered calls as successful.
                    if (!extCall.Successful && call.Successful)
                    {
                        extCall.CommunicationSuccessfull = true;
                        ClearUnsuccessfulCalls(call);
                    }

                    extCall.Priority = call.Priority;
                    extCall.FollowUp = call.FollowUp;
                    extCall.Notes = call.Notes;
                    extCall.AnswerTime = call.AnswerTime;
                    extCall.HangupTime = call.HangupTime;
                    extCall.HangupCause = call.HangupCause;
                }
                else
                {
						// New calls take their links from the current tables; unsuccessful ones
						// are queued under their external number.
						extCall = new ExtendedCall(call, customer, employee);
                    if (extCall.CommunicationSuccessfull)
                    {
                        ClearUnsuccessfulCalls(extCall);
                    }
                    else
                    {
                        unansweredCalls.AddToList(extCall.Extern, extCall);
                    }

                    Calls.Add(extCall.ID, extCall);
                }
            }

            // LastUpdate only advances when calls arrived, so an empty fetch repeats the same
            // window next time.
            if (result.Item2.Length > 0)
                LastUpdate = result.Item1;
		}

		/// <summary>
		/// Marks each queued call for this number as successful and drops the group; a number
		/// without a group does nothing.
		/// </summary>
		private void ClearUnsuccessfulCalls(SipgateCall call)
		{
			if (unansweredCalls.TryGetValue(call.Extern, out List<ExtendedCall> calls))
			{
				foreach (ExtendedCall extCall in calls)
				{
					extCall.CommunicationSuccessfull = true;
				}
				unansweredCalls.Remove(call.Extern);
			}
		}
	}
}
