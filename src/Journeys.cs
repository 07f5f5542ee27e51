/*
 * String codes for three journeys: J1, J2 and J3.
 */
namespace Miravia.Application
{
    public struct Journeys
    {
        public const string Journey1 = "J1";
        public const string Journey2 = "J2";
        public const string Journey3 = "J3";
    }
}
