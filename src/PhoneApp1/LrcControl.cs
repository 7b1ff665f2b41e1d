using System.Collections.Generic;
using System.IO;
using VOA;

namespace PhoneApp1
{
    public class LrcControl
    {
        //将流化为Dic
        // Each line's time is its key and its text the value; lines of one time are joined.
        public Dictionary<string, string> GetLrcDic(Stream stream)
        {
            // A fresh dictionary per call, so earlier results are not mixed in.
            lrcdic = new Dictionary<string, string>();
            StreamReader streamReader = new StreamReader(stream);
            while (!streamReader.EndOfStream)
            {
                //分析
                matcher.Content = streamReader.ReadLine();
                string key = matcher.GetTime();
                string text;
                lrcdic.TryGetValue(key, out text);
                // For a new key TryGetValue leaves text null, and null plus the line gives just
                // the line.
                lrcdic[key] = text + matcher.GetLine();
            }

           return lrcdic;
        }
        private Dictionary<string, string> lrcdic=new Dictionary<string, string>();
        private LrcMatch matcher = new LrcMatch();
    }
}
