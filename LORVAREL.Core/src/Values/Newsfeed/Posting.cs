/*
 * Immutable newsfeed posting carrying channel and author ids, publish date, read state, status
 * text, title, body and attachments; the constructor rejects null for every string argument and
 * for the attachment list.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Values.Newsfeed
{
	public class Posting
	{
		public int ID { get; }
		public int Channel { get; }
		public DateTime PublishDate { get; }

		public int Author { get; }
		public string AuthorName { get; }
		public bool IsRead { get; }
		public string StatusString { get; }

		public string Title { get; }
		public string Text { get; }
		public List<Attachment> Attachments { get; }

		public int Status { get; }
		public bool IsVisible { get; }
		public string Hint { get; }
		public bool IsComment { get; }
		public Posting Parent { get; }
		public bool AllowComment { get; }

		public Posting(int id, int channel, DateTime publishDate, int author, string authorName, bool isRead, string statusString, string title, string text, List<Attachment> attachments)
		{
			ID = id;
			Channel = channel;
			PublishDate = publishDate;
			Author = author;
			AuthorName = authorName ?? throw new ArgumentNullException(nameof(authorName));
			IsRead = isRead;
			StatusString = statusString ?? throw new ArgumentNullException(nameof(statusString));
			Title = title ?? throw new ArgumentNullException(nameof(title));
			Text = text ?? throw new ArgumentNullException(nameof(text));
			// The list is stored as given, not copied, so later changes made through the caller's
			// reference show up in Attachments.
			Attachments = attachments ?? throw new ArgumentNullException(nameof(attachments));
		}
	}
}
