/*
 * Fetches one article and caches it in isolated storage under a folder named after its web
 * address. PageSource checks that folder: if it exists, the saved XML, picture and lyric files are
 * read and reported at once; otherwise the page is downloaded, parsed with MatchHelper and written
 * out, and the lyrics and picture are then downloaded and saved. Results reach the caller only
 * through the public delegates, which are invoked without null checks, so a caller sets them
 * before PageSource. A null argument in a callback means that part is absent or failed.
 */
using System;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
namespace VOA
{
    public class PageData
    {
        /// <summary>
        /// Receives the article's storage folder name on success or null on failure, with this
        /// PageData so the caller can read Title, Date, Mp3Url and Lrc.
        /// </summary>
        public delegate void OnDownHtmComplete(string url, PageData page);
        public OnDownHtmComplete onDownHtmComplete;


        /// <summary>
        /// The stream is only usable during the call; afterward it is disposed or rewound and read
        /// again.
        /// </summary>
        public delegate void OnDownLrcComplete(Stream lrcStream);
        public OnDownLrcComplete onDownLrcComplete;

        public delegate void OnDownImgComplete(Stream stream);
        public OnDownImgComplete onDownImgComplete;

        public string ImgUrl { get; private set; }
        public string Title { get; set; }
        public string Date { get; set; }
        public string Author { get; set; }
        public string Mp3Url { get; set; }
        public string Text { get; set; }
        public string Lrc { get; set; }
        public string Description { get; set; }
        private FileControl fileControl = new FileControl();
        private string netUrl;
        private string localUrl;

        private IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// Holds the stream of the latest local read; each local read replaces it and disposes it
        /// when its using block ends.
        /// </summary>
        private IsolatedStorageFileStream stream;

        public delegate void DownLoadProgressChanged(string progress);//首先声明一个delegate 
        /// <summary>
        /// 实现依赖委托为下载进度
        /// </summary>
        public DownLoadProgressChanged downLoadProgressChanged;//作为类的属性，可以赋值
        /// <summary>
        /// 以指定的URL初始化
        /// </summary>
        /// <param name="netUrl">网络路径</param>
        public PageData(string netUrl)
        {
            this.netUrl = netUrl;
        }
        /// <summary>
        /// 检查资源本地化，
        ///如本地没有保存，则下载，如有则读取
        /// </summary>
        public void PageSource()
        {

            // The field is set here because the lyric and picture methods later use the field
            // rather than a parameter.
            this.localUrl = ConverUriToFileName(netUrl);
            // The folder's existence alone decides; a folder holding only some files still takes
            // this path, and each missing file is then reported as null.
            if (isoFile.DirectoryExists(localUrl))
            {
                GetDataFromLocal(localUrl);
                return;
            }
            GetHtmFromNet(localUrl);
        }
        /// <summary>
        /// 从网络下载源代码
        /// </summary>
        /// <param name="localUrl">本地存储路径</param>
        private void GetHtmFromNet(string localUrl)
        {
            DateAccess d = new DateAccess();
            d.DownLoadHTML(this.netUrl);
            d.onDownLoadOneFileCompletd += new DateAccess.OnDownLoadOneFileCompleted((_stream) =>
            {
                // A failed download is reported as a null URI, as an unreadable cache is.
                if (_stream == null)
                {
                    this.onDownHtmComplete.Invoke(null, this);
                    return;
                }
                StreamReader sr = new StreamReader(_stream);
                // MatchHelper's patterns ignore case, so the page is kept as written.
                string data = sr.ReadToEnd();
                // Parsing and writing happen before the caller is told, so Title and the other
                // fields are set when the callback reads them.
                HtmDataProcess(data, localUrl);
                this.onDownHtmComplete.Invoke(localUrl, this);
            });
            d.downLoadProgress += new DateAccess.DownLoadProgress((progress) =>
                {
                    // Progress arrives as text such as "DownArticle(40%)".
                    this.downLoadProgressChanged.Invoke("DownArticle(" + progress + "%)");
                });
        }
        /// <summary>
        /// 对下载的网页源代码进行正则表达处理，提取源代码中的图片链接，
        /// 封面介绍等信息，根据资料中的html页面构建数据，将来写入本地，
        /// 以便取用
        /// </summary>
        /// <param name="data"></param>
        /// <param name="localUrl">本地存储路径</param>
        private void HtmDataProcess(string data, string localUrl)
        {

            MatchHelper mtchHelper = new MatchHelper(data);
            this.Title = mtchHelper.GetTitle();
            this.Date = mtchHelper.GetTime();
            this.Author = mtchHelper.GetAuthor();
            this.ImgUrl = mtchHelper.GetImg();
            this.Mp3Url = mtchHelper.GetURL();
            this.Text = mtchHelper.GetText();
            this.Lrc = mtchHelper.GetLRC();
            // The description is the text before the first </p> with <p>, </p>, </font> and
            // "<font" removed, so "<p>Hello <font color=x>VOA</font></p>..." gives "Hello
            // color=x>VOA"; with no </p> the placeholder is used.
            int index = this.Text.IndexOf("</p>", 0);
            if (index == -1)
                this.Description = "no discription";
            else
                this.Description = this.Text.Substring(0, index).Replace("<p>", "").Replace("</p>", "").Replace("<font", "").Replace("</font>", "");
            NewsToHtm newToHtm = new NewsToHtm(this.Title, this.Date, this.Text);

            FileControl fc = new FileControl();//文件控制类

            // The article text is saved as an htm file; the metadata, lyrics and picture follow
            // only if that write returned a non-empty state, otherwise their callbacks are never
            // invoked.
            string state = fc.WriteToLocal(newToHtm.HtmString, localUrl, DownFileType.htm);
            if (!String.IsNullOrEmpty(state))
            {
                // This object's fields are saved; on later visits GetHtmFromLocal expects News.xml
                // with Title, Date, Lrc, Mp3Url and Description elements.
                fc.WriteToLocal(this, localUrl);

                GetLrcFromNet(this.Lrc);
                GetPicFromNet(this.ImgUrl);
            }
        }
        /// <summary>
        /// 从网络下载字幕
        /// </summary>
        /// <param name="uri">字幕Url</param>
        public void GetLrcFromNet(string uri)
        {
            // With no lyric address the caller is told null at once.
            if (String.IsNullOrEmpty(uri))
            {
                this.onDownLrcComplete.Invoke(null);
                return;
            }
            DateAccess da = new DateAccess();
            // uri is a site-relative path, so it is appended to the site's host.
            da.DownLoadHTML("http://www.51voa.com" + uri);
            da.onDownLoadOneFileCompletd += new DateAccess.OnDownLoadOneFileCompleted((_stream) =>
            {
                if (_stream == null)
                {
                    this.onDownLrcComplete.Invoke(null);
                    return;
                }
                // The reader is made before the callback but reads nothing until the stream has
                // been rewound.
                StreamReader sr = new StreamReader(_stream, Encoding.UTF8);


                // The caller reads the stream first; it is then rewound so the reader saves a full
                // UTF-8 copy as the lrc file.
                this.onDownLrcComplete.Invoke(_stream);
                _stream.Position = 0;
                fileControl.WriteToLocal(sr.ReadToEnd(), this.localUrl, DownFileType.lrc);
            });
            da.downLoadProgress += new DateAccess.DownLoadProgress((progress) =>
            {
                this.downLoadProgressChanged.Invoke("DownLrc(" + progress + "%)");
            });
        }
        /// <summary>
        /// 从网络下载图片
        /// </summary>
        /// <param name="uri">图片的URL</param>
        public void GetPicFromNet(string uri)
        {
            if (String.IsNullOrEmpty(uri))
            {
                this.onDownImgComplete.Invoke(null);
                return;
            }
            DateAccess da = new DateAccess();
            da.DownLoadHTML("http://www.51voa.com" + uri);
            da.onDownLoadOneFileCompletd += new DateAccess.OnDownLoadOneFileCompleted((_stream) =>
            {
                if (_stream == null)
                {
                    this.onDownImgComplete.Invoke(null);
                    return;
                }
                // The picture is saved first, then rewound so the caller's image reads it from the
                // start.
                fileControl.WriteToLocal(_stream, this.localUrl);
                _stream.Position = 0;
                this.onDownImgComplete.Invoke(_stream);

            });
            da.downLoadProgress += new DateAccess.DownLoadProgress((progress) =>
            {
                this.downLoadProgressChanged.Invoke("DownPicture(" + progress + "%)");
            });

        }
        /// <summary>
        /// 从本地读取已下载的资源
        /// </summary>
        /// <param name="localUrl">本地存储路径</param>
        private void GetDataFromLocal(string localUrl)
        {
            // The HTML is read first so the caller has its fields set before the picture and lyric
            // callbacks run.
            GetHtmFromLocal(localUrl);
            GetPicFromlocal(this.localUrl);

            GetLrcFromLocal(this.localUrl);
        }

        public void GetPicFromlocal(string url)
        {
            try
            {
                // Any failure, a missing file included, is reported as null.
                this.stream = isoFile.OpenFile(url + "//News.jpg", FileMode.Open, FileAccess.Read);
                using (stream)
                {
                    this.onDownImgComplete.Invoke(stream);
                    return;
                }
            }
            catch
            {
                this.onDownImgComplete.Invoke(null);
            }
        }
        /// <summary>
        /// 从本地获取源代码
        /// </summary>
        /// <param name="localUrl">本地路径</param>
        private void GetHtmFromLocal(string localUrl)
        {
            try
            {
                // A missing element makes .Value throw, and the catch then reports null.
                this.stream = isoFile.OpenFile(localUrl + "//News.xml", FileMode.Open, FileAccess.Read);
                using (stream)
                {
                    StreamReader sr = new StreamReader(stream);
                    string data = sr.ReadToEnd();
                    XElement xele = XElement.Parse(data);
                    this.Title = xele.Element("Title").Value;
                    this.Date = xele.Element("Date").Value;
                    this.Lrc = xele.Element("Lrc").Value;
                    this.Mp3Url = xele.Element("Mp3Url").Value;
                    this.Description = xele.Element("Description").Value;
                    sr.Close();
                    this.onDownHtmComplete.Invoke(localUrl, this);
                    return;
                }
            }
            catch
            {
                this.onDownHtmComplete.Invoke(null, this);

            }
        }
        /// <summary>
        /// 从本地获取字幕
        /// </summary>
        /// <param name="localUrl">本地路径</param>
        private void GetLrcFromLocal(string localUrl)
        {

            // A missing lyric file is reported as null.
            if (!isoFile.FileExists(localUrl + "//News.lrc"))
            {

                this.onDownLrcComplete.Invoke(null);
                return;
            }
            this.stream = isoFile.OpenFile(localUrl + "//News.lrc", FileMode.Open, FileAccess.Read);
            using (stream)
            {
                this.onDownLrcComplete.Invoke(stream);
                return;
            }
        }
        /// <summary>
        /// Deletes every file in the folder, then the folder, ignoring failures; paths here are
        /// joined with a backslash.
        /// </summary>
        private void ClearIso(string localUrl)
        {   //清除隔离存储空间    
            try
            {
                //得到该文件夹下所有的文件名      
                string[] _sFileName = isoFile.GetFileNames(localUrl + "\\*");
                foreach (string file in _sFileName)
                {
                    //删除所有的文件  
                    isoFile.DeleteFile(localUrl + "\\" + file);
                }
                //删除空的文件夹  
                isoFile.DeleteDirectory(localUrl);
            }
            catch { }

        }
        /// <summary>
        /// Takes a web address, converts it to its folder name and removes that article's cache,
        /// ignoring failures.
        /// </summary>
        public void DeletePathFile(string url)
        {
            try
            {
                string localUrl = ConverUriToFileName(url);
                //得到该文件夹下所有的文件名      
                string[] _sFileName = isoFile.GetFileNames(localUrl + "\\*");
                foreach (string file in _sFileName)
                {
                    //删除所有的文件  
                    isoFile.DeleteFile(localUrl + "\\" + file);
                }
                //删除空的文件夹  
                isoFile.DeleteDirectory(localUrl);
            }
            catch { }
        }
        /// <summary>
        /// Maps an address to a flat folder name by replacing / with _, ? with !, &amp; with - and
        /// : with ~, so "a:b/c?d&amp;e" becomes "a~b_c!d-e"; the result holds none of the replaced
        /// characters, so a second pass changes nothing.
        /// </summary>
        public static string ConverUriToFileName(string uri)
        {
            return uri.Replace('/', '_').Replace('?', '!').Replace('&', '-').Replace(':', '~');
        }

    }
}
