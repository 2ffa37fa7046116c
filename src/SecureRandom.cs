/*
 * Serves Random's interface from a cryptographic generator: NextDouble scales four random bytes
 * into [0, 1), the Next overloads stretch that fraction over their range, and NextBytes fills
 * buffers directly, so these overrides never use the base seed.
 */
using System;
using System.Security.Cryptography;

namespace gandalf
{
    public sealed class SecureRandom : Random
    {
        #region members

        private readonly RandomNumberGenerator _rng = new RNGCryptoServiceProvider();

        #endregion members

        #region constructors

        public SecureRandom(int seeds) : base(seeds) { }

        public SecureRandom() : base(seed()) { }

        #endregion constructors

        #region public methods

        public static int seed()
        {
            var bytes = new byte[4];
            new RNGCryptoServiceProvider().GetBytes(bytes);
            // Masking the top byte's high bit keeps the seed non-negative, in [0, int.MaxValue].
            return (bytes[0] & 0x7f) << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3];
        }

        public override int Next()
        {
            // Any value in [0, int.MaxValue), odd or even.
            return Next(0, int.MaxValue);
        }

        public override int Next(int maxValue)
        {
            return Next(0, maxValue);
        }

        public override int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentOutOfRangeException();
            }
            // The long cast keeps maxValue - minValue from overflowing; e.g. Next(-5, 5) with
            // NextDouble 0.5 gives floor(-5 + 5) = 0.
            return (int)Math.Floor(minValue + (((long)maxValue - minValue) * NextDouble()));
        }

        public override double NextDouble()
        {
            var data = new byte[4];
            _rng.GetBytes(data);
            // Dividing by 2^32 rather than uint.MaxValue keeps the result strictly below 1.
            return BitConverter.ToUInt32(data, 0) / ((double)uint.MaxValue + 1);
        }

        public override void NextBytes(byte[] data)
        {
            _rng.GetBytes(data);
        }

        #endregion public methods
    }//Random

}//gandalf
