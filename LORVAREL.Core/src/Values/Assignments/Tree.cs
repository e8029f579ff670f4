/*
 * Static holder for four small enums classifying a tree by health, maturity phase, safety
 * expectation and traffic safety. Each enum starts at 0, so its first member is its default.
 */
namespace LORVAREL.Core.Values.Assignments
{
    public static class Tree
    {
        public enum Health
        {
            Healthy,
            Damaged
        }
        public enum MaturityPhase
        {
            Young,
            Mature,
            Old
        }
        public enum SafetyExpectation
        {
            Higher,
            Lower
        }

        public enum TrafficSafety
        {
            Safe,
            Unsafe,
            Uncertain
        }
    }
}
