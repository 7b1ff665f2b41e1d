/*
 * Builds a list of article Items from three RSS feeds, either by downloading them or by reading
 * copies saved earlier. Urls and Classes are parallel: a feed's index travels through DateAccess
 * as num and picks both the local file name and the Sort label. Every parsed feed appends to the
 * one itemlist field, so each download completion hands getItemList the items of all feeds parsed
 * so far.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;

namespace VOA
{
    public class ItemDaoImp
    {
        private string[] Urls = new string[]{
            "http://www.51voa.com/st.xml",                        //标准英语
            "http://www.51voa.com/en.xml",                        //娱乐英语
            "http://www.51voa.com/sp.xml"                         //特色英语
        };
        private string[] Classes = new string[]{
            "Standard English",    
            "English Learning",
            "Special English"
        };
        /// <summary>
        /// Never cleared here; LoadFromLocal returns this same list.
        /// </summary>
        private List<Item> itemlist = new List<Item>();
        public delegate void GetItemList(List<Item> list);
        public GetItemList getItemList;
        public delegate void LoadLocalSteam(Stream stream, int i);
        public LoadLocalSteam loadLocalStream;



        #region Copy
        public void DownLoadFile()              //下载文件
        {
            for (int i = 0; i < Urls.Length; i++ )
            {
                DateAccess da = new DateAccess();
                da.DownLoadHTML(Urls[i],i);
                // WriteToLocal is subscribed before Process, so the multicast delegate saves each
                // feed before it is parsed.
                da.onDownLoadCompletd += new DateAccess.OnDownLoadCompleted(WriteToLocal);
                da.onDownLoadCompletd += new DateAccess.OnDownLoadCompleted(Process);
                
            }
            
        }

        private void WriteToLocal(Stream stream,int num)               //写入到本地
        {
            FileControl fc = new FileControl();
            fc.WriteToLocal(stream, "xml", Classes[num]);
        }

        public List<Item> LoadFromLocal()       //从本地加载
        {
            FileControl fc = new FileControl();
            for (int i = 0; i < Classes.Length; i++)
            {
                Stream stream = fc.GetFileStream("xml", Classes[i]);
                ProcessStream(stream,i);
            }
            return itemlist;
        }

        private void Process(Stream stream,int num)
        {
            ProcessStream(stream,num);
            getItemList(itemlist);
        }

        private void ProcessStream(Stream stream,int num)
        {
            XmlReader xr = new XmlReader();
            xr.SetStream(stream);
            TitleMatch titlem = new TitleMatch();
            Item item;
            // Titles and links are read as two separate lists and paired by index; the title count
            // sets how many Items are built.
            ObservableCollection<string> title =  xr.ReadNext("item", "title");
            ObservableCollection<string> link = xr.ReadNext("item", "link");
            int count = title.Count;

            for (int i = 0; i < count; i++)
            {
                item = new Item();
                titlem.SetContent(title[i]);
                // TitleMatch keeps only the text after the bracketed prefix, so "[YYYY-M-D]Text"
                // gives "Text".
                item.Title = titlem.GetTitle();
                item.Url = link[i];
                item.Sort = Classes[num];
                itemlist.Add(item);

            }
            title.Clear();
            link.Clear();
        }
        #endregion
    }
}
