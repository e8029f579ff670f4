/*
 * Holds the fields of a debit mandate form: document ID, collector, creditor ID, payer, bank name,
 * BIC, IBAN, a signature with its time, and extra entries with a second signature. It has no
 * logic, and both signatures and the extras list start empty.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.DebitMandate;
using static LORVAREL.Core.Values.Money;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Model
{
	public class MandateModel
	{
		public string DocumentID
		{
			get;
			set;
		}
		public string Collector
		{
			get;
			set;
		}
		public string CreditorID
		{
			get;
			set;
		}
		public string Payer
		{
			get;
			set;
		}
		public string CreditInstitute
		{
			get;
			set;
		}
		public string BIC
		{
			get;
			set;
		}
		public string IBAN
		{
			get;
			set;
		}

		public Sign Sign
		{
			get;
			set;
		} = new Sign();

		public DateTime SignTime
		{
			get;
			set;
		}

		public List<MandateExtra> Extras
		{
			get;
			set;
		} = new List<MandateExtra>();
		public Sign SignExtra
		{
			get;
			set;
		} = new Sign();

	}
}
