/*
 * Parses one LRC lyric line of the form "[mm:ss.xx]text": set Content, then GetTime returns
 * "mm:ss" with the hundredths dropped and GetLine returns the text, so "[01:23.45]Hi" gives
 * "01:23" and "Hi".
 */
using System.Text.RegularExpressions;

namespace VOA
{
    public class LrcMatch
    {
        private string content = "";
        public string Content
        {
            set { content = value; }
        }
        private string lrc = @"\[(\d{2}:\d{2})\.\d{2}\](.*)";
        public LrcMatch()
        {
        }

        public string GetTime()
        {
            return match(content, lrc, 1);
        }

        public string GetLine()
        {
            return match(content, lrc, 2);
        }

        private string match(string str, string matcher, int i)
        {
            Regex r = new Regex(matcher, RegexOptions.IgnoreCase);
            Match ma = r.Match(str, 0, str.Length);
            // When the line does not match, the group value is an empty string.
            str = (ma.Groups)[i].Value;
            if (str != null)
                return str;
            else return null;
        }
    }

}
