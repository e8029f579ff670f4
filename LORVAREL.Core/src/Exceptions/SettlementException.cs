/*
 * Collects per-employee settlement problems: each SettlementErrorDetails names the employee,
 * whether the start is affected, the obstacle, and the stop and next start times.
 * SettlementException derives from Exception directly rather than ServerException, so it has no
 * ErrorCode and Extensions.ToJson writes no code line for it.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Materials.WorkTime;

namespace LORVAREL.Core.Exceptions {
	public class SettlementErrorDetails {
		public int Employee { get; }
		public bool IsStart { get; }
		public TimeRecordingObstacle Obstacle { get; }
		public DateTimeOffset Stop { get; }
		public DateTimeOffset NextStart { get; }

		public SettlementErrorDetails(int employee, bool isStart, TimeRecordingObstacle obstacle, DateTimeOffset stop, DateTimeOffset nextStart) {
			Employee = employee;
			IsStart = isStart;
			Obstacle = obstacle;
			Stop = stop;
			NextStart = nextStart;
		}
	}
	public class SettlementException : Exception {
		public List<SettlementErrorDetails> Errors { get; }

		public SettlementException(List<SettlementErrorDetails> errors, string message) : base(message) {
			Errors = errors;
		}
	}
}
