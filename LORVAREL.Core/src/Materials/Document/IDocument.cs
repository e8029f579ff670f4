/*
 * A titled document with a path and a click handler, plus a titled list of such documents.
 */
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Document
{
	public interface IDocument
	{
		string Title { get; }

		string Path { get; }

		void OnClick();
	}

	public interface IDocumentCollection
	{
		string Title { get; }
		List<IDocument> Documents { get; }
	}
}
