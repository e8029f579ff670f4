/*
 * Holds an internal receipt with a signature and attachment paths, and checks whether it is ready.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Office;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Model
{
	public class InternalReceiptModel
	{
		public Sign Sign
		{
			get;
		} = new Sign();

		public InternalReceipt Data
		{
			get;
		}

		public List<string> Attachments
		{
			get;
		} = new List<string>();

		public InternalReceiptModel(Standort office, string taxNumber)
		{
			// Receiver and sign location come from the office; -1 in the three amounts marks them
			// as not yet entered.
			Data = new InternalReceipt()
			{
				ReceiptReceiver = string.Join("\n", office.Firmenname, office.Adresse.AdressZeile, office.Adresse.Land),
				TaxNumber = taxNumber,
				SignDate = DateTime.Today,
				SignLocation = office.Adresse.Ort,

				TotalPrice = -1,
				ProductAmount = -1,
				BillingAmount = -1
			};
		}

		public InternalReceiptModel(InternalReceipt receipt)
		{
			Data = receipt;
		}
		/// <summary>
		/// Fails while total price and billing amount are both negative or the signature is empty;
		/// one non-negative amount is enough.
		/// </summary>
		public bool Validate()
		{
			if (Data.TotalPrice < 0 && Data.BillingAmount < 0) return false;
			if (Sign.Count == 0) return false;

			return true;
		}
	}
}
