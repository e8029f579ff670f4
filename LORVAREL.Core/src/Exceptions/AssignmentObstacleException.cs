/*
 * Carries an AssignmentObstacle together with the fixed code InternalErrors.AssignmentObstacle.
 * Its three constructors mirror ServerException's and each stores the obstacle, so handlers can
 * inspect Obstacle instead of parsing the message.
 */
using System;
using LORVAREL.Core.Materials.Assignments;

namespace LORVAREL.Core.Exceptions {
	public class AssignmentObstacleException : ServerException {
		public AssignmentObstacle Obstacle { get; }

		public AssignmentObstacleException(AssignmentObstacle obstacle) : base(InternalErrors.AssignmentObstacle) {
			Obstacle = obstacle;
		}

		public AssignmentObstacleException(AssignmentObstacle obstacle, string message) : base(
			InternalErrors.AssignmentObstacle, message) {
			Obstacle = obstacle;
		}

		public AssignmentObstacleException(AssignmentObstacle obstacle, string message, Exception inner) : base(
			InternalErrors.AssignmentObstacle, message, inner) {
			Obstacle = obstacle;
		}
	}
}
