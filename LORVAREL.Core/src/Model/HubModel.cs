/*
 * Groups hub data: newsfeed channels, postings keyed by an int, notification log entries and four
 * lists of string pairs for release notes, licences, data traffic and error log. Every collection
 * starts empty instead of null.
 */
using LORVAREL.Core.Values.Newsfeed;
using LORVAREL.Core.Values.Notification;
using Channel = LORVAREL.Core.Values.Newsfeed.Channel;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Model
{
	public class HubModel
	{
		public Channel[] NewsfeedChannels
		{
			get;
			set;
		} = new Channel[0];
		public Dictionary<int, List<Posting>> Postings
		{
			get;
			set;
		} = new Dictionary<int, List<Posting>>();

		public List<LogEntry> Notifications
		{
			get;
			set;
		} = new List<LogEntry>();

		public List<Tuple<string, string>> ReleaseNotes
		{
			get;
			set;
		} = new List<Tuple<string, string>>();

		public List<Tuple<string, string>> Licences
		{
			get;
			set;
		} = new List<Tuple<string, string>>();

		public List<Tuple<string, string>> DataTraffic
		{
			get;
			set;
		} = new List<Tuple<string, string>>();

		public List<Tuple<string, string>> ErrorLog
		{
			get;
			set;
		} = new List<Tuple<string, string>>();
	}
}
