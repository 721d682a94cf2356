namespace SOLRELIO.Core
{
    /// <summary>
    /// Represents task priorities.
    /// </summary>
    public static class Priorities {
        /// <summary>
        /// High priority.
        /// </summary>
        public const int High = 1;
        /// <summary>
        /// Medium priority.
        /// </summary>
        public const int Medium = 2;
        /// <summary>
        /// Low priority.
        /// </summary>
        public const int Low = 3;
        /// <summary>
        /// Not specified priority.
        /// </summary>
        public const int None = 4;
    }
}
