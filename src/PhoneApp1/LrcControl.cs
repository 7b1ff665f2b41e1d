using System.Collections.Generic;
using System.IO;

namespace PhoneApp1
{
    public class LrcControl
    {
        //将流化为Dic
        public Dictionary<string, string> GetLrcDic(Stream stream)
        {
            StreamReader streamReader = new StreamReader(stream);
            while (!streamReader.EndOfStream)
            {
                //分析
                lrcdic.Add(streamReader.ReadLine(),streamReader.ReadLine());
            }

           return lrcdic;
        }
        private Dictionary<string, string> lrcdic=new Dictionary<string, string>();
    }
}
