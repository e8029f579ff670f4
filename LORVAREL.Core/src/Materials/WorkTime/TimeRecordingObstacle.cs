using System;
using System.Runtime.Serialization;

namespace LORVAREL.Core.Materials.WorkTime
{
    /// <summary>
    /// Describes why a time recording breaks a work time rule.
    /// </summary>
    public class TimeRecordingObstacle
    {
        public enum ObstacleType
        {
            ShortRest, // Ruhepausen-Verstoß (Pause zwischen Tages-Arbeit zu kurz)
            ShortBreak, // Pausen-Verstoß (Pause innerhalb des Arbeitstages zu kurz)
            LongWorkDay, // Maximal-Arbeits-Tag-Verstoß
            /// <summary>
            /// Start and end recorded in the wrong order.
            /// </summary>
            WrongOrder, // erst Start danach Ende
            TimeOut,    // Zu langes untätiges Liegen gelassen
            Other,
            // The checker's names: a break pauses the recording, a stop finishes the day.
            Break = ShortBreak,
            Stop = LongWorkDay
        }

        public string CauseString { get; }
        public ObstacleType CauseType { get; }

        public TimeRecordingObstacle(ObstacleType type, string desc)
        {
            CauseType = type;
            CauseString = desc;
        }
    }

    /// <summary>
    /// Thrown when a time recording hits an obstacle; it carries the obstacle and the time it was
    /// detected.
    /// </summary>
    [Serializable]
    public class TimeRecordingObstacleException : Exception
    {
        /// <summary>
        /// Gets an object describing the datails of the obstacle/exception that occured.
        /// </summary>
        public TimeRecordingObstacle Obstacle { get; }
        /// <summary>
        /// gets the timestamp where the obstacle/exception occured.
        /// </summary>
        public DateTimeOffset Checkpoint { get; }
        /// <summary>
        /// Uses the obstacle text as the exception message, so the obstacle must not be null.
        /// </summary>
        public TimeRecordingObstacleException(TimeRecordingObstacle obstacle, DateTimeOffset checkpoint)
            : this(obstacle, checkpoint, obstacle.CauseString) { }
        public TimeRecordingObstacleException(TimeRecordingObstacle obstacle, DateTimeOffset checkpoint, string message) : base(message)
        {
            this.Obstacle = obstacle;
            this.Checkpoint = checkpoint;
        }
        public TimeRecordingObstacleException(TimeRecordingObstacle obstacle, DateTimeOffset checkpoint, string message, Exception inner) : base(message, inner)
        {
            this.Obstacle = obstacle;
            this.Checkpoint = checkpoint;
        }
        /// <summary>
        /// Deserialization constructor; obstacle and checkpoint are not read from the info, so they
        /// have to be passed in.
        /// </summary>
        protected TimeRecordingObstacleException(
            TimeRecordingObstacle obstacle, DateTimeOffset checkpoint,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            this.Obstacle = obstacle;
            this.Checkpoint = checkpoint;
        }
    }
}
