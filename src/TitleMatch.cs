/*
 * Splits an item title of the form "[YYYY-M-D]text": GetTitle returns the text after the bracket
 * and GetDate returns only the "YYYY-M" part, dropping the day.
 */
using System.Text.RegularExpressions;

namespace VOA
{
    public class TitleMatch
    {
        private string content = "";
        private string title = @"\[(\d{4}-\d{1,2})\-\d{1,2}\](.*)";
        public TitleMatch()
        {
        }

        public void SetContent(string content)
        {
            this.content = content;
        }

        public string GetDate()
        {
            return match(content, title, 1);
        }

        public string GetTitle()
        {
            return match(content, title, 2);
        }

        private string match(string str, string match, int i)
        {
            Regex r = new Regex(match, RegexOptions.IgnoreCase);
            Match ma = r.Match(str, 0, str.Length);
            // Without a match the group value is an empty string, so both getters then return "".
            str = (ma.Groups)[i].Value;
            if (str != null)
                return str;
            else
                return null;
        }
    }

}
