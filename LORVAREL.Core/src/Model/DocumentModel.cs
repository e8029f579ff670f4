/*
 * Holds a list of document collections, which starts empty rather than null.
 */
using LORVAREL.Core.Materials.Document;
using System.Collections.Generic;

namespace LORVAREL.Core.Model
{
	public class DocumentModel
	{
		public List<IDocumentCollection> Collections
		{
			get;
			set;
		} = new List<IDocumentCollection>();

		public DocumentModel()
		{
		}
	}
}
