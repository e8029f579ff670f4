/*
 * Holds one phone call record whose caller, callee, user, direction and start time are fixed at
 * construction, while answer and hangup times stay settable. Duration, ring time and the
 * voicemail, missed and successful flags are worked out from these fields on every read. Calls
 * sort by CallTime, and IsLive compares the timestamps with the current clock.
 */
using LORVAREL.Core.Util;
using System;

namespace LORVAREL.Core.Materials.Phone
{
	public class SipgateCall : IComparable, IComparable<SipgateCall>
	{
		private int id;
		/// <summary>
		/// The setter assigns only while the stored id is zero or negative, so once a positive ID
		/// is set, later assignments are ignored.
		/// </summary>
		public int ID { get { return id; } set { if (id <= 0)id = value; } }
		public int Office { get; private set; }
		public string CallFromNumber { get; private set; }
		public string CallToNumber { get; private set; }
		public string User { get; private set; }
		public CallDirection Direction { get; private set; }
		public DateTime CallTime { get; private set; }
		public DateTime? AnswerTime { get; set; }
		public DateTime? HangupTime { get; set; }
		public HangupCause HangupCause { get; set; }
		/// <summary>
		/// Counts from AnswerTime, or from CallTime if the call was never answered, up to
		/// HangupTime, and is zero until hangup; a call at 10:00:00, answered at 10:00:05 and hung
		/// up at 10:01:05 gives 60 seconds.
		/// </summary>
		public TimeSpan Duration { get { return HangupTime.HasValue ? HangupTime.Value - (AnswerTime.HasValue ? AnswerTime.Value : CallTime) : TimeSpan.Zero; } }
		public TimeSpan RingTime { get { return AnswerTime.HasValue ? AnswerTime.Value - CallTime : TimeSpan.Zero; } }
		public TimeSpan Gesprächsdauer => Duration;
		public int Priority { get; set; }
		public DateTime? FollowUp { get; set; }
		public string Notes { get; set; }
		public JSONObject NoteLinks { get; set; }
		public bool Voicemail => Direction == CallDirection.in_ && UserIsVoiceMail && Duration.TotalSeconds > 12;
		/// <summary>
		/// An inbound call taken by voicemail for 12 seconds or less counts as missed, not as
		/// Voicemail.
		/// </summary>
		public bool Missed => Direction == CallDirection.in_ && HangupCause != HangupCause.normalClearing || Direction == CallDirection.in_ && UserIsVoiceMail && Duration.TotalSeconds <= 12;
		public bool Successful => HangupCause == HangupCause.normalClearing && !UserIsVoiceMail;
		/// <summary>
		/// A null User throws here, which also breaks Voicemail, Missed and Successful.
		/// </summary>
		public bool UserIsVoiceMail => User.ToLowerInvariant() == "voicemail";
		public string Extern => Direction == CallDirection.in_ ? CallFromNumber : CallToNumber;
		public string Intern => Direction == CallDirection.in_ ? CallToNumber : CallFromNumber;

		public SipgateCall(int id, int office, string callFromNumber, string callToNumber, string user, CallDirection direction, DateTime callTime,
			DateTime? answerTime, DateTime? hangupTime, HangupCause hangupCause, int priority, DateTime? followUp, string notes, JSONObject noteLinks)
		{
			ID = id;
			Office = office;
			Direction = direction;
			CallFromNumber = callFromNumber;
			CallToNumber = callToNumber;
			User = user;
			CallTime = callTime;
			AnswerTime = answerTime;
			HangupTime = hangupTime;
			HangupCause = hangupCause;
			Priority = priority;
			FollowUp = followUp;
			Notes = notes;
			NoteLinks = noteLinks;
		}

		public bool IsLive()
		{
			// An untouched call is live for its first 60 seconds; an answered call that is not
			// hung up stays live for under a day after AnswerTime.
			if (AnswerTime.HasValue || HangupTime.HasValue || (DateTime.Now - CallTime).TotalSeconds >= 60)
			{
				if (AnswerTime.HasValue && !HangupTime.HasValue && (DateTime.Now - AnswerTime.Value).TotalDays < 1)
					return true;
				return false;
			}
			return true;
		}

		/// <inheritdoc />
		public int CompareTo(object obj)
		{
			if (obj is SipgateCall call)
				return CompareTo(call);
			// A null argument also ends up here.
			throw new InvalidCastException("Not instance of SipgateCall!");
		}

		/// <inheritdoc />
		public int CompareTo(SipgateCall other)
		{
			// A null other throws NullReferenceException.
			return CallTime.CompareTo(other.CallTime);
		}
	}
}
