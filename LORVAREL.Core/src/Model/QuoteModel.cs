/*
 * Wraps a Quote, passed to the constructor or set later through the property.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Values.Assignments;

namespace LORVAREL.Core.Model
{
	public class QuoteModel
	{
		public Quote Quote
		{
			get;
			set;
		}

		public QuoteModel()
		{

		}

		public QuoteModel(Quote quote)
		{
			Quote = quote;
		}
	}
}
