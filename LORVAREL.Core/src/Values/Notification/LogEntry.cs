/*
 * Immutable notification log entry with channel name, sender number, timestamp with offset, title,
 * message and priority level; the constructor stores every argument unchecked, so nulls are
 * accepted.
 */
using System;
using LORVAREL.Core.Values.Employee;

namespace LORVAREL.Core.Values.Notification
{
	public class LogEntry
	{
		public int ID { get; }
		public string Channel { get; }
		public Mitarbeiternummer Sender { get; }
		public DateTimeOffset Logtime { get; }
		public string Title { get; }
		public string Message { get; }
		public int PriorityLevel { get; }

		public LogEntry(int iD, string channel, Mitarbeiternummer sender, DateTimeOffset logtime, string title, string message, int priorityLevel)
		{
			ID = iD;
			Channel = channel;
			Sender = sender;
			Logtime = logtime;
			Title = title;
			Message = message;
			PriorityLevel = priorityLevel;
		}
	}
}
