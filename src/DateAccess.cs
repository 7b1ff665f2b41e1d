using System;
using System.IO;
using System.Net;
using System.Windows;

namespace VOA
{
    public class DateAccess
    {
        /// <summary>
        /// num is the feed index passed into DownLoadHTML and handed back on completion.
        /// </summary>
        public delegate void OnDownLoadCompleted(Stream stream,int num);
        public OnDownLoadCompleted onDownLoadCompletd;
        public delegate void OnDownLoadOneFileCompleted(Stream stream);
        public OnDownLoadOneFileCompleted onDownLoadOneFileCompletd;
        public delegate void DownLoadProgress(string progress);
        public  DownLoadProgress downLoadProgress;
        /// <summary>
        /// Holds only the latest index, so each instance serves one indexed download.
        /// </summary>
        private int num;
        public DateAccess()                     //构造函数
        {
        }

        /* 下载给定页面
         * 参数：URL地址，序号
         * */
        public void DownLoadHTML(string url,int num)//下载HTML文档
        {

            try
            {

                WebClient client = new WebClient();
                client.Encoding = System.Text.Encoding.UTF8;    //防止乱码问题
                this.num = num;
                // The handler is attached after the async call starts; the completion event is
                // raised later, so it still arrives.
                client.OpenReadAsync(new Uri(url, UriKind.Absolute));
                client.OpenReadCompleted += new OpenReadCompletedEventHandler(client_OpenReadCompleted);
            }

            catch
            {
                MessageBox.Show("网络访问失败，请检查配置信息！");
            }
        }

        /// <summary>
        /// e.Result throws if the download failed or was cancelled; the caller is then handed a
        /// null stream, as it is when its own handler throws.
        /// </summary>
        void client_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                onDownLoadCompletd(Seekable(e.Result),num);
            }
            catch
            {
                onDownLoadCompletd(null, num);
            }

        }

        /// <summary>
        /// Single-file download with progress reports; completion goes to
        /// onDownLoadOneFileCompletd, with a null stream when the download failed.
        /// </summary>
        public void DownLoadHTML(string url)//下载HTML文档
        {
            try
            {
                WebClient client = new WebClient();
                client.Encoding = System.Text.Encoding.UTF8;    //防止乱码问题
                client.OpenReadAsync(new Uri(url, UriKind.Absolute));
                client.OpenReadCompleted += new OpenReadCompletedEventHandler(OpenReadCompleted);
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
            }
            catch
            {
                MessageBox.Show("网络访问失败，请检查配置信息！");
            }
        }

        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Progress is passed as the percentage string, for example "42".
            downLoadProgress(e.ProgressPercentage.ToString());
        }

        void OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                onDownLoadOneFileCompletd(Seekable(e.Result));
            }
            catch
            {
                onDownLoadOneFileCompletd(null);
            }
        }

        // The phone's stream can seek and the readers set Position; the network's cannot.
        static Stream Seekable(Stream result)
        {
            MemoryStream stream = new MemoryStream();
            result.CopyTo(stream);
            stream.Position = 0;
            return stream;
        }
    }

}
