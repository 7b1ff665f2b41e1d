/*
 * Fetches an article feed through DateAccess, saves a copy to isolated storage, parses its items
 * into Detail entries and hands them to the getDetails callback. LoadFromLocal instead parses the
 * saved copy and returns the list directly. Both paths fill the same details collection, so each
 * new read clears what earlier callers were given. getDetails must be assigned before a download
 * completes, because Process calls it after every parse.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using VOA;
using System.IO;
using Microsoft.Phone.Tasks;

namespace VOA
{
    public class DetailDaoImp
    {
        string url = "http://www.51voa.com/sp.xml";
        string name = "latest english";
        /// <summary>
        /// One DateAccess per instance, reused by every DownLoadFile call.
        /// </summary>
        DateAccess da=new DateAccess();
        public delegate void GetDetails(ObservableCollection<Detail> details);
        /// <summary>
        /// Invoked by Process with the filled list after each completed download.
        /// </summary>
        public GetDetails getDetails;
        public void DownLoadFile()
        {
            da.DownLoadHTML(url,1);
            // da serves every call, so its handlers are set anew rather than added again.
            da.onDownLoadCompletd = new DateAccess.OnDownLoadCompleted(WriteToLocal);
            da.onDownLoadCompletd += new DateAccess.OnDownLoadCompleted(Process);
        }
        private void WriteToLocal(Stream stream,int num)
        {
            FileControl fileControl = new FileControl();
            // Stored as file name in folder "xml"; LoadFromLocal reads back the same pair.
            fileControl.WriteToLocal(stream,"xml",name);
        }
        public ObservableCollection<Detail> LoadFromLocal()
        {
            FileControl fileControl = new FileControl();
            Stream stream = fileControl.GetFileStream("xml", name);
            ProcessStream(stream);
            return details;
        }
        /// <summary>
        /// Shared by LoadFromLocal and Process, so the returned list and the callback argument are
        /// one instance.
        /// </summary>
        ObservableCollection<Detail> details = new ObservableCollection<Detail>();
        private void Process(Stream stream,int num)
        {
            ProcessStream(stream);
            getDetails(details);
        }
        private void ProcessStream(Stream stream)
        {
            // Each feed read replaces the list's entries.
            details.Clear();
            //调用本地XmlReader方法
            XmlReader xmlReader = new XmlReader();
            xmlReader.SetStream(stream);
            Detail entity;
            //正则匹配
            TitleMatch contenMatch = new TitleMatch();
            // Titles, links and descriptions are matched by index, so item i of each list belongs
            // to the same feed item; count comes from titles.
            ObservableCollection<string> titles = xmlReader.ReadNext("item", "title");
            ObservableCollection<string> urls = xmlReader.ReadNext("item", "link");
            int count = titles.Count;
            //将值赋给Detail
            for (int i = 0; i < count; i++)
            {
                entity = new Detail();
                // TitleMatch works on the raw title text and GetTitle yields the part shown.
                contenMatch.SetContent(titles[i]);
                entity.Title = contenMatch.GetTitle();
                // Line breaks are stripped so the description shows as one line.
                entity.Discription = xmlReader.ReadNext("item", "description")[i].Replace("\n", "");
                entity.Url =  urls[i];
                details.Add(entity);
            }
            // Only the temporary lists are emptied; the entries were already copied into details.
            titles.Clear();
            urls.Clear();
        }
    }
}
