/*
 * Holds one employee's recorded day: the date cut to midnight, its checkpoints and time recording,
 * and flags for finished, sick, vacation and paid days.
 */
using System;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Materials.WorkTime
{
	public class TimeRecordingDay
	{
		public int ID { get; }

		public int Employee { get; }

		public DateTime Day { get; }

		public Checkpoint[] Checkpoints { get; }

		public TimeRecording Recording { get; }

		public bool IsFinished { get; }

		public bool IsSick { get; }

		public bool IsVacation { get; }

		public bool IsNormalWorkday
		{
			get => !this.IsSick && !this.IsVacation;
		}

		public bool IsDayPaid { get; }

		public TimeRecordingDay(int iD, int employeenumber, DateTime day, Checkpoint[] checkpoints, TimeRecording recording, bool isFinished, bool isSick, bool isVacation, bool isDayPaid)
		{
			this.ID = iD;
			this.Employee = employeenumber;
			// Keeps only the date part, so two days compare equal whatever time of day was passed.
			this.Day = day.Date;
			this.Checkpoints = checkpoints;
			this.Recording = recording;
			this.IsFinished = isFinished;
			this.IsSick = isSick;
			this.IsVacation = isVacation;
			this.IsDayPaid = isDayPaid;
		}

		/// <summary>
		/// Compares only ID, employee, day, finish flag and checkpoints; the recording and the
		/// sick, vacation and paid flags play no part.
		/// </summary>
		public bool MemberwiseEquals(TimeRecordingDay other)
		{
			return this.ID == other.ID &&
				   this.Employee == other.Employee &&
				   this.Day == other.Day &&
				   this.IsFinished == other.IsFinished &&
				   this.Checkpoints.ArrayEquals(other.Checkpoints);
		}
	}
}
