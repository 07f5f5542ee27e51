/*
 * Hands out random integers from a Random instance per thread, each seeded once from a shared
 * cryptographic generator.
 */
using System;
using System.Security.Cryptography;

namespace Miravia.Application
{
    public static class RandomUtility
    {
        static readonly RNGCryptoServiceProvider _global = new RNGCryptoServiceProvider();

        [ThreadStatic]
        static Random _local;

        public static int Next(int num)
        {
            Random inst = _local;
            if (inst == null)
            {
                byte[] buffer = new byte[4];
                _global.GetBytes(buffer);
                // Four random bytes become the seed, and later calls on this thread reuse the
                // instance; Next(num) returns 0 to num minus 1.
                _local = inst = new Random(BitConverter.ToInt32(buffer, 0));
            }
            return inst.Next(num);
        }
    }
}
