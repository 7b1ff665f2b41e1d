/*
 * Downloads one URL with a WebClient, started as soon as the reader is constructed. DownLoadHTML
 * attaches a handler that passes the response stream to onDownLoadCompletd. DownLoadFromUrl
 * attaches one that copies the response into an isolated-storage file and then calls
 * downLoadCompeted. The matching delegate must be assigned before the response arrives.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.IO;
//实现对Html的读取

namespace VOA
{
   public class HtmlReader1
    {
       IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
       /// <summary>
       /// Each instance issues a single request through this client.
       /// </summary>
       WebClient client = new WebClient();
       IsolatedStorageFileStream filestream;

        //应该传回一个HTML页面
       public delegate void OnDownLoadCompleted(Stream stream);
       public OnDownLoadCompleted onDownLoadCompletd;
       /// <summary>
       /// Set by DownLoadFromUrl and used by copyToLocal as the target file.
       /// </summary>
       string filename;
       public delegate void DownLoadCompleted();
       public DownLoadCompleted downLoadCompeted;
        public HtmlReader1(string url)
        {
            client.OpenReadAsync(new Uri(url, UriKind.Absolute));
        }
        //开始下载文件
        public void DownLoadHTML()
        {
            client.OpenReadCompleted += new OpenReadCompletedEventHandler(client_OpenReadCompleted);
        }
        //检查进度
        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }
        public void client_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // A failed download has no result; the caller gets a null stream.
            Stream stream = e.Error == null ? e.Result : null;
            onDownLoadCompletd(stream);
        }
        //下载完成
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
        }
        public void DownLoadFromUrl(string filename)
        {
            this.filename = filename;
            try
            {
                client.OpenReadCompleted += new OpenReadCompletedEventHandler(copyToLocal);
            }
            catch
            {
            }
        }
        public void copyToLocal(Object sender, OpenReadCompletedEventArgs e)
        {
            // On error nothing is written and downLoadCompeted is not called.
            if (e.Error != null)
                return;
            Stream stream = e.Result;
            // An existing file is deleted first so only the new content remains.
            if (isoFile.FileExists(filename))
            {
                isoFile.DeleteFile(filename);
            }
            // Held in the field so Write can copy into it; Write's using disposes it.
            filestream = isoFile.CreateFile(filename);
            using (stream)
            {
                Write(stream);
            }
            downLoadCompeted();
        }
        public void Write(Stream stream)
        {
            int ch;
            // Copies in 1000-byte chunks until Read returns 0.
            Byte[] cache = new Byte[1000];
            using (filestream)
            {
                while ((ch = stream.Read(cache, 0, cache.Length)) > 0)
                {
                    filestream.Write(cache, 0, ch);
                }
            }
        }
    }
}
