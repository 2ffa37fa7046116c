/*
 * Checks nmSpinText: Spin must pick one option per {a|b} group, including nested and #-numbered
 * paired groups, and Spin_Test must return an empty string for good text or a fixed message for
 * each fault.
 */
using System;
using Xunit;

namespace gandalf
{
    public class SpinTextTests
    {
        /// <summary>
        /// The HTML expected in place of the [url=...]site[/url] tag.
        /// </summary>
        private const string Link = "<a href=\"http://example.com\" target=\"_BLANK\">site</a>";

        #region Spin

        [Fact]
        public void Spin_picks_an_option_from_each_group()
        {
            var spin = new nmSpinText();
            Assert.Contains(spin.Spin("{Hello|Hi} {world|there}!"),
                new[] { "Hello world!", "Hello there!", "Hi world!", "Hi there!" });
            Assert.Contains(spin.Spin("{x|{y|z}}"), new[] { "x", "y", "z" });
            Assert.Equal("no groups here", spin.Spin("no groups here"));
            // A text with a blank option spins to an empty string.
            Assert.Equal("", spin.Spin("{a||b}"));
        }

        [Fact]
        public void Spin_gives_paired_groups_the_same_option()
        {
            var spin = new nmSpinText();
            // Options are chosen at random, so several runs are needed to catch paired groups
            // taking different positions.
            for (int i = 0; i < 20; i++)
                Assert.Contains(spin.Spin("{#1a|b}-{#1A|B}"), new[] { "a-A", "b-B" });
        }

        [Fact]
        public void Spin_turns_url_tags_into_links_after_an_earlier_bracket()
        {
            // The [b] tags pass through as written; only the url tag becomes a link.
            Assert.Contains(new nmSpinText().Spin("[b]{Hi|Hello}[/b] [url=http://example.com]site[/url]"),
                new[] { "[b]Hi[/b] " + Link, "[b]Hello[/b] " + Link });
        }

        #endregion

        #region Spin_Test

        [Fact]
        public void Spin_Test_passes_a_good_text()
        {
            Assert.Equal("", new nmSpinText().Spin_Test("[b]{Hi|Hello}[/b] [url=http://example.com]site[/url]"));
        }

        [Theory]
        [InlineData("{a||b}", "One of your spins has a blank option!\\n")]
        [InlineData("{#1a|b} {#1c|d|e}", " - Number of options in paired spin #1 doesn't match!\\n    (Previous instance had 2 options)\\n")]
        [InlineData("{a|b} [url=http://example.com]site", "Your URL Spintax has errors!\\n")]
        [InlineData("{Hi|Hello", "Found unmatched tags!\\n")]
        [InlineData("Hi|Hello}", "Found unmatched tags!\\n")]
        [InlineData("{a|b} {Hi|Hello", "Found unmatched tags!\\n")]
        public void Spin_Test_reports_faulty_texts(string text, string message)
        {
            Assert.Equal(message, new nmSpinText().Spin_Test(text));
        }

        #endregion
    }
}
