/*
 * Exercises hbBaseConfig through its public calls: plain, field and Base64 secure settings, then
 * typed integer and boolean reads with their fallbacks, each value written and read back through
 * another accessor.
 */
using System;
using System.IO;
using Xunit;

namespace gandalf
{
    public class ConfigTests
    {
        /// <summary>
        /// xUnit makes a new instance of the test class for each test, so every test starts from
        /// its own empty config.
        /// </summary>
        private readonly hbBaseConfig config = new hbBaseConfig(new nmTools());

        [Fact]
        public void Plain_and_field_settings_are_kept_updated_and_removed()
        {
            config.Add("host", "a");
            // A second Add on the same key replaces the first value.
            config.Add("host", "b");
            Assert.Equal("b", config.GetValue("host"));
            // A value of only whitespace reads as missing, so the given default comes back.
            config.Add("blank", " ");
            Assert.Equal("def", config.GetValue("blank", "def"));
            Assert.Equal("def", config.GetValue("missing", "def"));
            config.Remove_Item("host");
            Assert.Equal("", config.GetValue("host"));

            config.Add_Field("my_field", "v");
            // The test expects the key to be stored with '*' where the field name had '_', so
            // either name finds it.
            Assert.Equal("v", config.GetValue("my*field"));
            Assert.Equal("v", config.GetValueField("my_field"));
            config.Clear_Config();
            Assert.Equal("def", config.GetValueField("my_field", "def"));
        }

        [Fact]
        public void Secure_settings_are_stored_as_Base64_and_read_back()
        {
            config.Add_Secure("pass", "пароль 1");
            Assert.NotEqual("пароль 1", config.GetValue("pass"));
            Assert.Equal("пароль 1", nmTools.base64_decode(config.GetValue("pass")));
            Assert.Equal("пароль 1", config.GetValue_Secure("pass"));
            config.Add("plain", "not base64!");
            // A value that is not Base64 reads as an empty string instead of throwing.
            Assert.Equal("", config.GetValue_Secure("plain"));
        }

        [Fact]
        public void Typed_settings_fall_back_on_missing_or_bad_values()
        {
            config.Add("n", "42");
            config.Add("bad", "x");
            config.Add("t", "True");
            config.Add("one", "1");
            config.Add("empty", "");
            Assert.Equal(42, config.GetValue_Integer("n"));
            Assert.Null(config.GetValue_Integer("missing"));
            Assert.Equal(7, config.GetValue_Integer("missing", 7));
            var err = new StringWriter();
            var stderr = Console.Error;
            // Standard error is captured because the failed parse is reported there with its
            // exception type name; finally restores it even when the assertion fails.
            Console.SetError(err);
            try { Assert.Null(config.GetValue_Integer("bad")); }
            finally { Console.SetError(stderr); }
            Assert.Contains("FormatException", err.ToString());

            Assert.True(config.GetValueBoolean("t"));
            Assert.True(config.GetValueBoolean("missing", true));
            // The test expects "1" and an empty value to give false rather than the default true.
            Assert.False(config.GetValueBoolean("one", true));
            Assert.False(config.GetValueBoolean("empty", true));

            // Without tools, as after deserialization, bad values still fall back.
            var bare = new hbBaseConfig(null);
            bare.Add("bad", "x");
            Assert.Null(bare.GetValue_Integer("bad"));
            Assert.False(bare.GetValueBoolean("bad", true));
            Assert.Equal("", bare.GetValue_Secure("bad"));
        }
    }
}
