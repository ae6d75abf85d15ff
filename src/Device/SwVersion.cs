/*
 * Holds a major.minor.build version whose parts are set only by the constructors. Check is an "at
 * least" test over all three parts. CheckGreater requires a strictly higher major or minor.
 * CompareTo orders by major and minor only. The two string forms pad the minor to two digits.
 */
using System;

namespace TaldaLia.Device
{
    public class SwVersion : IComparable
    {
        public int Major { get; private set; }

        public int Minor { get; private set; }

        public int Build { get; private set; }


        /// <summary>
        /// Build defaults to 0.
        /// </summary>
        public SwVersion(int major, int minor)
        { 
            Major = major;
            Minor = minor;
            Build = 0;
        }

        public SwVersion(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        /// <summary>
        /// Passes build 0, so equal major and minor pass whenever Build is not negative.
        /// </summary>
        public bool Check(int major, int minor) => Check(major, minor, 0);

        public bool CheckGreater(int major, int minor) => CheckGreater(major, minor, 0);

        /// <summary>
        /// Build does not affect the result; for example, version 2.05 against (2, 5) gives false,
        /// and against (2, 4) gives true.
        /// </summary>
        private bool CheckGreater(int major, int minor, int build)
        {
            if (Major > major)
                return true;
            else if ((Major == major) && (Minor > minor))
                return true;
            return false;
        }

        /// <summary>
        /// Compares in lexicographic order; for example, version 2.05 (3) passes Check(2, 5, 3) and
        /// Check(1, 99, 9) but fails Check(2, 5, 4).
        /// </summary>
        public bool Check(int major, int minor, int build)
        {
            if (Major > major)
                return true;
            else if ((Major == major) && (Minor > minor))
                return true;
            else if ((Major == major) && (Minor == minor) && (Build >= build))
                return true;
            return false;
        }

        public override string ToString()
        {
            // Major 2 and minor 5 give "2.05", and a minor of 123 gives "2.123"; Build is omitted.
            return Major.ToString() + "." + Minor.ToString("D2");
        }

        public string ToExtendedString()
        {
            return Major.ToString() + "." + Minor.ToString("D2") + " (" + Build.ToString() + ")";
        }

        #region IComparable Members

        /// <summary>
        /// Build is ignored, so 2.05 (1) and 2.05 (9) compare equal. A null argument or any
        /// non-SwVersion throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is SwVersion)
            {
                SwVersion otherVersion = (SwVersion)obj;

                if (Major > otherVersion.Major)
                    return 1;
                else if (Major < otherVersion.Major)
                    return -1;

                if (Minor > otherVersion.Minor)
                    return 1;
                else if (Minor < otherVersion.Minor)
                    return -1;

                return 0;
            }
            else
                throw new ArgumentException("object is not a SwVersion");
        }

        #endregion
    }
}
