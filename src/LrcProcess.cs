/*
 * Turns an LRC stream into a map from "mm:ss" time to lyric text, parsing each line with LrcMatch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VOA
{
    public class LrcProcess
    {
        /// <summary>
        /// A field, so calling GetLrcDic again adds to the same dictionary.
        /// </summary>
        private Dictionary<string, string> lrcdic = new Dictionary<string, string>();
        private LrcMatch matcher = new LrcMatch();
        public LrcProcess()
        {

        }
        public Dictionary<string, string> GetLrcDic(Stream stream)                  //处理LRC，同一时间可能出现多行，需要进行捕获异常
        {
            StreamReader str = new StreamReader(stream, Encoding.UTF8);
            // ReadToEnd leaves the reader's buffer empty, so once the stream is rewound the lines
            // are read again from its start.
            str.ReadToEnd();
            stream.Position = 0;
            string line;
            // Reading stops at the end of the stream or at the first blank line; any lines after
            // it are ignored.
            while ((line = str.ReadLine()) != null && line.Trim() != "")
            {
                matcher.Content = line;
                String key = matcher.GetTime();
                try
                {
                    // Add throws on a repeated time, and the catch appends the new text to the old
                    // with no separator, so "[00:05.10]A" and "[00:05.90]B" give "00:05" mapped to
                    // "AB".
                    lrcdic.Add(key, matcher.GetLine());
                }
                catch
                {
                    String temp = lrcdic[key];
                    lrcdic[key] = temp + matcher.GetLine();//加到原来的字符串后面

                }
            }
            return lrcdic;
        }
    }
}
