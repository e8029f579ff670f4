/*
 * Holds the state of a paged file query: search text, tags, total hit count, the current files and
 * one temporary file. Empty resets all of these, clearing the two lists in place rather than
 * replacing them.
 */
using LORVAREL.Core.Materials.Cloud;
using System.Collections.Generic;

namespace LORVAREL.Core.Model
{
	public class FileModel
	{
		public const int QueryPageCount = 20;
		public FileDefinition TempFile
		{
			get;
			set;
		}
		public string QueryString 
		{ 
			get; 
			set; 
		}

		public int QueryTotalCount 
		{ 
			get; 
			set; 
		}

		public void Empty()
		{
			QueryTotalCount = 0;
			QueryString = null;
			TempFile = null;
			Files.Clear();
			SearchTags.Clear();
		}

		public List<FileDefinition> Files
		{
			get;
			set;
		} = new List<FileDefinition>();

		public List<FileTagQueryPair> SearchTags
		{
			get;
			set;
		} = new List<FileTagQueryPair>();
	}
}
