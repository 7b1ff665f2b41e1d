/*
 * Pulls article parts out of a page's HTML with regular expressions. The constructor isolates the
 * menubar block and the image box, captures author, time and title, and joins every paragraph into
 * the text; these getters return the stored values. The image, MP3 and LRC getters search inside
 * the stored blocks each time they are called. A pattern that finds nothing yields an empty
 * string, not null.
 */
using System.Text.RegularExpressions;
namespace VOA
{
    public class MatchHelper 
    {
        //定义匹配规则
        string page = "(?is)<div[^>]* id=\"menubar\">(?:(?!</?div\\b).)*</div>";
        string imgpage = "(?is)<div[^>]* class=boxout>(?:(?!</?div\\b).)*</div>";
        /// <summary>
        /// Group 1 captures the quoted href ending in .mp3; the LRC pattern below expects an
        /// unquoted href.
        /// </summary>
        string mp3url = "<a[^> ]* href=\"((?:(?!<?>).)*.mp3)\">";
        string lrcurl = "<a[^> ]* href=((?:(?!<?>).)*.lrc)>";
        string img = "<img[^> ]* src=\"((?:(?!<?>).)*.jpg)\">";
        /// <summary>
        /// Without single-line mode '.' does not cross newlines, so a paragraph split over lines is
        /// not matched.
        /// </summary>
        string text = "<p[^>]*>(.*)</p>";
        string author = "(?is)<span[^>]* class=byline>((?:(?!</?span\\b).)*)</span>";
        string time = "(?is)<span[^>]* class=datetime>((?:(?!</?span\\b).)*)</span>";
        string title = "(?is)<div[^>]* id=\"title\">((?:(?!</?div\\b).)*)</div>";
        Regex r;
        string Divpage;
        string Imgpage;
        string Text;
        string Author;
        string Time;
        string Title;
        public MatchHelper(string str)
        {
            //通过正则将字符分割为音频页面与图片页面
            Divpage = match(str, page);
            Imgpage = match(str, imgpage);
            Author = match(str, author,1);
            Time = match(str, time,1);
            Title = match(str, title, 1);
            Text = GetTEXT(str);
        }
        //获取图片URL
        public string GetImg()
        {
            return GetValue(Imgpage, img);
        }
        //获取MP3Url
        public string GetURL()
        {
            return GetValue(Divpage, mp3url);
        }
        public string GetLRC()
        {
            return GetValue(Divpage, lrcurl);
        }
        //获取作者
        public string GetAuthor()
        {
            return Author;
        }
        //获取题目
        public string GetTitle()
        {
            return Title;
        }
        //获取时间
        public string GetTime()
        {
            return Time;
        }
        //获取原文文本
        public string GetText()
        {
            if (Text!=null)
                return Text;
            return null;
        }
        //匹配全文 获得文章
        private string GetTEXT(string str)
        {
            r = new Regex(text, RegexOptions.IgnoreCase);
            // Matches are joined in order, tags kept: "<p>a</p>" and "<p>b</p>" on separate lines
            // give "<p>a</p><p>b</p>".
            MatchCollection matchCollection = r.Matches(str, 0);
            int count = matchCollection.Count;
            string htmlString = "";
            for (int i = 0; i < count; i++)
            {
                htmlString += matchCollection[i].ToString();
            }
            return htmlString;
        }
        //匹配函数
        private string match(string str, string match)
        {
            r = new Regex(match, RegexOptions.IgnoreCase);
            // A failed Match turns into an empty string, so no match returns "".
            if ((str=r.Match(str, 0, str.Length).ToString())!= null)
                return str;
            return null;
        }
        //重载匹配函数 匹配子组
        private string match(string str, string match,int i)
        {
            Regex r = new Regex(match, RegexOptions.IgnoreCase);
            Match mat = r.Match(str, 0, str.Length);
            // Group i is the i-th capture; the constructor passes 1, and a failed match yields "".
            if ((str = mat.Groups[i].Value) != null)
                return str;
            return null;
        }
        private string GetValue(string str, string match)
        {
            r = new Regex(match, RegexOptions.IgnoreCase);
            Match mat = r.Match(str, 0, str.Length);
            if ((str = mat.Groups[1].Value) != null)
                return str;
            return null;
        }
    }
}
