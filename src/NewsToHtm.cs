/*
 * Wraps an article's title, date and body in a minimal XHTML page string.
 */
using System;

namespace VOA
{
    public class NewsToHtm
    {
        //html语言
        public string HtmString { get; set; }
        public NewsToHtm(string title, string pubDate, string content)
        {
            HtmConvert(title, pubDate, content);
        }

        //输入内容将字串转换为HTM格式字符
        private void HtmConvert(string title, string pubDate, string content)
        {
            // Empty content is replaced with a fixed message pointing to the audio.
            if (String.IsNullOrEmpty(content))
                content = "暂无内容，请转至音频";
            // Every href=" gets the site's address prepended, so root-relative links in the body
            // resolve; the body width is fixed at 900px.
            HtmString = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n"
                + "<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n" + "<head></head>\r\n"
                +"<body style=\"Width:900px;font-size:20px\">\r\n<span style=\"font-size:24px; font-weight:bold;\" >" + title + "</span><br>\r\n"
                + "<span  style=\" font-size:18px; color:Gray; font-style:italic\">" + pubDate + "</span><br>" + content.Replace("href=\"", "href=\"http://www.51voa.com") + "</div></body>";
        }
    }
}
