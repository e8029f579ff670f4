/*
 * Three extra options that can accompany a debit mandate.
 */
namespace LORVAREL.Core.Materials.DebitMandate
{
	public enum MandateExtraType
	{
		InvoicePerMail,
		Advertisement,
		CopyOfMandate,
	}
}
