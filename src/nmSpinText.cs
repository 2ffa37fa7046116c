/*
 * Expands spintax text such as "{a|b}" by replacing each brace group with one randomly chosen
 * option, then turns "[url=...]...[/url]" tags into HTML links. Spin and Spin_Test both go through
 * parseSpintax, which rejects blank options, resolves groups innermost first through _spin and
 * spinGroup, runs urlParse, and then marks any leftover brace, pipe or url token as an error.
 * Numbered groups such as "{#1a|b}" share state in fixedSpintax, so every group with the same
 * number picks the same option index. parseSpintax clears that state on each call, so the pairing
 * holds only within one parse.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace gandalf
{
    public class nmSpinText : IDisposable
    {
        /// <summary>
        /// Maps a paired-spin number to a two-entry dictionary: key 0 holds the chosen option index
        /// and key 1 the option count, both stored as strings.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> fixedSpintax;
        private bool disposed = false;
        private Random rnd = new Random();

        public nmSpinText()
        {
            Init_Variables();
        }

        private void Init_Variables()
        {
            fixedSpintax = new Dictionary<int, Dictionary<int, string>>();
        }
        ~nmSpinText()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string Spin(string text)
        {
            if (string.IsNullOrEmpty(text))
            { return string.Empty; }
            else if (!text.Contains("{") && !text.Contains("}"))
            { return (text); }

            // Parses up to six times and returns the first valid result, so six invalid parses
            // give an empty string.
            for (int i = 0; i < 6; i++)
            {
                try
                {
                    nmSpinResuls resp = parseSpintax(text);
                    if (resp.valid)
                    {
                        return (resp.text);
                    }
                }
                catch (Exception ex)
                {
                    nmTools._sdebug(ex);
                    return String.Empty;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns an empty string when the text parses cleanly, the parser's error text when it
        /// does not, or the exception message if parsing throws.
        /// </summary>
        public string Spin_Test(string text)
        {
            try
            {
                nmSpinResuls resp = parseSpintax(text);
                if (resp.valid)
                {
                    return ("");
                }
                else
                {
                    return (resp.error);
                }
            }
            catch (Exception ex)
            {
                nmTools._sdebug(ex);
                return (ex.Message);
            }
        }

        private nmSpinResuls parseSpintax(string text)
        {
            fixedSpintax.Clear();

            nmSpinResuls resp = new nmSpinResuls();
            resp.valid = false;
            resp.text = text;

            // Matches "{}", "{|", "||" or "|}", each of which would leave an empty option after
            // splitting.
            if (!string.IsNullOrWhiteSpace(Regex.Match(text, @"{}|{\||\|\||\|}").Value))
            {
                resp.error = "One of your spins has a blank option!\\n";
            }
            else
            {
                urlParse(_spin(resp));

                //find any unmatched spintax
                if (string.IsNullOrWhiteSpace(resp.error))
                {
                    // Every group and url tag has been replaced by now, so any of these tokens
                    // left in the output is unmatched. A pipe in plain text outside braces is
                    // flagged as well.
                    List<string> list = new List<string>();
                    list.Add("{");
                    list.Add("|");
                    list.Add("}");
                    list.Add("[url");
                    list.Add("[/url]");
                    foreach (var i in list)
                    {
                        resp.text = resp.text.Replace(i, "<span class=\"red\">" + i + "</span>");
                    }

                    if (resp.text.Contains("<span class=\"red\">"))
                    {
                        resp.error = "Found unmatched tags!\\n";
                    }
                }
            }
            // The result is valid only when no step set an error.
            resp.valid = string.IsNullOrWhiteSpace(resp.error);
            return (resp);
        }

        private void urlParse(nmSpinResuls input)
        {
            int start;
            // Each pass consumes the first "[url" tag. A missing "[/url]" sets the error and
            // stops, so the loop cannot spin on a tag it cannot close.
            while ((start = input.text.IndexOf("[url")) != -1)
            {
                int end = input.text.IndexOf("[/url]", start);
                if (start != -1 && end != -1)
                {
                    // The address runs from five characters after "[url" to the first "]" after
                    // it, so "[url=x]a[/url]" gives address "x", anchor "a" and a 14-character
                    // tag.
                    int close = input.text.IndexOf("]", start);
                    string url = input.text.Substring(start + 5, close - start - 5);
                    string Anchor = input.text.Substring(close + 1, end - close - 1);
                    string tag = input.text.Substring(start, end - start + 6);
                    // Replace swaps every identical copy of the tag at once.
                    input.text = input.text.Replace(tag, "<a href=\"" + url + "\" target=\"_BLANK\">" + Anchor + "</a>");
                }
                else if (start != -1 || end != -1)
                {
                    input.error = "Your URL Spintax has errors!\\n";
                    return;
                }
            }
        }

        private nmSpinResuls _spin(nmSpinResuls input)
        {
            // Runs while a group remains and no error is set.
            while (isUnfinished(input)) { spinGroup(input); }
            return (input);
        }

        private bool isUnfinished(nmSpinResuls input)
        {
            if (!string.IsNullOrWhiteSpace(input.error))
            { return false; }
            // The lazy pattern with no inner braces matches only an innermost group, so nested
            // spintax resolves from the inside out.
            return Regex.IsMatch(input.text, @"{[^{}]+?}");
        }

        private void spinGroup(nmSpinResuls input)
        {
            string replacement = "";
            List<string> list;
            Match alt = Regex.Match(input.text, @"{[^{}]+?}");
            // Matches a leading "{#" plus digits, the marker of a paired spin.
            Match fixedCheck = Regex.Match(alt.Value, @"^{#\d{1,}");
            bool validFixedSpin = false;
            if (Regex.IsMatch(alt.Value, @"^{#\d{1,}"))
            {
                list = new List<string>();
                // Strips "#n" from the group before splitting, so "{#2x|y}" becomes "{x|y}" and
                // yields the options "{x" and "y}".
                Explode("|", alt.Value.Replace(fixedCheck.Value.Substring(1), ""), list);
                int spinNum = -1;
                if (!int.TryParse(fixedCheck.Value.Substring(2), out spinNum))
                {
                    spinNum = 0;
                }

                // The first group with this number picks a random index and records the option
                // count. Later groups must have the same count, and they reuse that index.
                if (!fixedSpintax.ContainsKey(spinNum) || !fixedSpintax[spinNum].ContainsKey(0))
                {
                    Dictionary<int, string> dict;

                    if (fixedSpintax.ContainsKey(spinNum))
                    {
                        dict = fixedSpintax[spinNum];
                    }
                    else
                    {
                        dict = new Dictionary<int, string>();
                    }

                    dict[0] = rnd.Next(0, list.Count).ToString();
                    dict[1] = list.Count.ToString();
                    fixedSpintax[spinNum] = dict;
                    validFixedSpin = true;
                }
                else if (Convert.ToInt32(fixedSpintax[spinNum][1]) != list.Count)
                {
                    // The group is left unchanged, but the error ends the _spin loop.
                    input.error = " - Number of options in paired spin #" + spinNum.ToString() + " doesn't match!\\n    (Previous instance had " + fixedSpintax[spinNum][1] + " options)\\n";
                    validFixedSpin = false;
                }
                else
                {
                    validFixedSpin = true;
                }

                if (validFixedSpin)
                {
                    int selected = Convert.ToInt32(fixedSpintax[spinNum][0]);
                    // The first and last options still carry the group's braces, and this strips
                    // them off.
                    replacement = Regex.Replace(list[selected], "[{}]", "");
                }
                else
                {
                    replacement = alt.Value;
                }
            }
            else
            {
                list = new List<string>();
                Explode("|", alt.Value, list);
                // For example, "{a|b|c}" splits into "{a", "b" and "c}", and one is chosen at
                // random with its braces removed.
                replacement = Regex.Replace(list[rnd.Next(0, list.Count)], "[{}]", "");
            }
            if (!string.IsNullOrWhiteSpace(alt.Value))
            {
                // Replace acts on every identical copy of the group, so repeated copies of "{a|b}"
                // all get the same choice.
                input.text = input.text.Replace(alt.Value, replacement);
            }
            else
            {
                input.text = "";
            }
        }

        //explode function using string.IndexOf
        private void Explode(string delim, string text, List<string> p_list)
        {
            // Splits on each delimiter: "a|b|" gives "a", "b" and "", and text with no delimiter
            // gives a single item.
            p_list.Clear();
            while (text.IndexOf(delim) != -1)
            {
                p_list.Add(text.Substring(0, text.IndexOf(delim)));
                text = text.Substring(text.IndexOf(delim) + delim.Length);
            }
            p_list.Add(text);
        }

        // implements IDisposable
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Only an explicit Dispose call clears the pairing state. The finalizer path,
                // which passes false, touches nothing else.
                if (disposing)
                {
                    if (fixedSpintax != null)
                    { fixedSpintax.Clear(); }
                }

            }
            disposed = true;
        }
    }
}
