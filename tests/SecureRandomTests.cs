/*
 * Checks SecureRandom's ranges by drawing many values and asserting their bounds and spread.
 */
using System;
using System.Linq;
using Xunit;

namespace gandalf
{
    public class SecureRandomTests
    {
        [Fact]
        public void Next_with_bounds_stays_in_range_and_reaches_both_ends()
        {
            var rnd = new SecureRandom();
            // The upper bound is exclusive, so Next(5, 8) gives 5 to 7; missing one end in 1000
            // draws has a chance of about (2/3)^1000.
            var draws = Enumerable.Range(0, 1000).Select(_ => rnd.Next(5, 8)).ToList();
            Assert.All(draws, d => Assert.InRange(d, 5, 7));
            Assert.Contains(5, draws);
            Assert.Contains(7, draws);
            // Equal bounds return that bound, and a lower bound above the upper one throws.
            Assert.Equal(4, rnd.Next(4, 4));
            Assert.Throws<ArgumentOutOfRangeException>(() => rnd.Next(2, 1));
        }

        [Fact]
        public void NextDouble_and_Next_cover_their_ranges()
        {
            var rnd = new SecureRandom();
            Assert.All(Enumerable.Range(0, 1000).Select(_ => rnd.NextDouble()), d => Assert.InRange(d, 0.0, 0.9999999999));
            var draws = Enumerable.Range(0, 200).Select(_ => rnd.Next()).ToList();
            Assert.All(draws, d => Assert.True(d >= 0));
            // Both parities among 200 draws show that the low bit varies.
            Assert.Contains(draws, d => d % 2 == 1);
            Assert.Contains(draws, d => d % 2 == 0);
        }
    }
}
