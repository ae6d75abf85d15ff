// Stand-in for the WinFormAnimation library (KnownAnimationFunctions), which no package source
// serves. It holds only the animation function the program uses.
namespace WinFormAnimation
{
    /// <summary>
    /// Animation functions: each maps the elapsed share of an animation's time (0 to 1) to the
    /// share of the change that has been made by then.
    /// </summary>
    public enum KnownAnimationFunctions
    {
        /// <summary>Linear: the change keeps a constant speed.</summary>
        Liner
    }

    public static class KnownAnimationFunctionsExtensions
    {
        /// <summary>
        /// The share of the change made after the given share of the time; time is clamped to
        /// 0..1.
        /// </summary>
        public static double Evaluate(this KnownAnimationFunctions function, double time)
        {
            if (time <= 0)
                return 0;
            if (time >= 1)
                return 1;
            switch (function)
            {
                case KnownAnimationFunctions.Liner:
                default:
                    return time;
            }
        }
    }
}
