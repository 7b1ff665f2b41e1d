/*
 * Wraps the app's isolated storage to save downloaded data and open saved files. The write
 * overloads each take a target folder, create it when needed, and write either a raw stream, text
 * under a name taken from DownFileType, a PageData as XML, or an image. Most failures are caught:
 * three overloads return null instead of a path, and the XML writer returns nothing. Paths are
 * joined with "//", and GetFileStream opens files by those same joined paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Resources;
using System.Xml.Linq;

namespace VOA
{
    public class FileControl
    {
        IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// Reused by every method; the stream GetFileStream returns stays open, and the caller must
        /// dispose it.
        /// </summary>
        IsolatedStorageFileStream filestream;
        //写入文件保存
        public String WriteToLocal(Stream stream, String path, String filename)
        {
            try
            {
                // Rewinds a stream that may already have been read; a stream that cannot seek
                // throws here and the method returns null.
                stream.Position = 0;
                isoFile.CreateDirectory(path);             //创建文件夹
                // CreateFile replaces any existing file of that name; using closes it on success
                // or error.
                using (filestream = isoFile.CreateFile(path + "//" + filename))    //写完或出错时关闭文件
                {
                    int ch;
                    Byte[] cache = new Byte[1000];
                    // Copies in 1000-byte chunks until Read returns 0; a 2500-byte stream is
                    // written as 1000, 1000 and 500 bytes.
                    while ((ch = stream.Read(cache, 0, cache.Length)) > 0)
                    {
                        filestream.Write(cache, 0, ch);
                    }
                }
            }
            catch 
            { return null; }
            // The same joined path that was written, so GetFileStream(path) can reopen it.
            return path + "//" + filename;
        }
        //保存HTML文件 并转换为.htm
        public string WriteToLocal(string content, String path, DownFileType downfileType)
        {
            // Null or empty text writes nothing and reports failure as null.
            if (String.IsNullOrEmpty(content))
                return null;
            try
            {
                //如果路径不存在，则创建此文件夹
                if (!isoFile.DirectoryExists(path))
                    isoFile.CreateDirectory(path);
                // The enum name forms the extension, giving News.htm or News.lrc; each folder
                // holds one file of each kind, and FileMode.Create truncates an older one.
                using (filestream = isoFile.OpenFile(path + "//News." + downfileType, FileMode.Create, FileAccess.ReadWrite))
                {
                    StreamWriter streamWriter = new StreamWriter(filestream,Encoding.UTF8);
                    streamWriter.Write(content);
                    streamWriter.Close();
                }
            }
            catch 
            { return null; }
            // Returns the folder, not the file path as the other overloads do.
            return path;
        }
        //保存为XML文件
        public void WriteToLocal(PageData page, String path)
        {
            try
            {
                //如果路径不存在，则创建此文件夹
                if (!isoFile.DirectoryExists(path))
                    isoFile.CreateDirectory(path);
                using (filestream = isoFile.OpenFile(path + "//News.xml", FileMode.Create, FileAccess.ReadWrite))
                {

                    //创建XML文件
                    XElement root = new XElement("Page");
                    root.Add(new XElement("Title", page.Title));
                    root.Add(new XElement("Description", page.Description));
                    root.Add(new XElement("Date", page.Date));
                    root.Add(new XElement("Author", page.Author));
                    root.Add(new XElement("ImgUrl", page.ImgUrl));
                    root.Add(new XElement("Mp3Url", page.Mp3Url));
                    root.Add(new XElement("Text", page.Text));
                    root.Add(new XElement("Lrc", page.Lrc));

                    //保存Xml文件
                    XDocument document = new XDocument(new XDeclaration("1.0", "UTF-8", "yse"), root);
                    StreamWriter streamWriter = new StreamWriter(filestream);
                    document.Save(streamWriter);
                    streamWriter.Close();
                }
            }
            catch
            {
            }
        }
        //将图片保存为Jpg
        public string WriteToLocal(Stream stream, string path)
        {
            try
            {
                //如果路径不存在，则创建此文件夹
                if (!isoFile.DirectoryExists(path))
                    isoFile.CreateDirectory(path);
                using (filestream = isoFile.OpenFile(path + "//News.jpg", FileMode.Create, FileAccess.ReadWrite))
                {
                    stream.Position = 0;
                    // Copies from the start after the rewind above, replacing any earlier
                    // News.jpg.
                    stream.CopyTo(filestream);
                }
            }
            catch 
            {
                return null;
            }
            return path + "//News.jpg";
        }
        //获取对应路径下的文件流
        public Stream GetFileStream(string path)
        {
            // Returns null when the file is absent, so callers must check before reading.
            if (isoFile.FileExists(path))
            {
                filestream = isoFile.OpenFile(path, FileMode.Open, FileAccess.Read);
                return filestream;
            }
            return null;
        }
        //重载方法
        public Stream GetFileStream(string path, string fileName)
        {
            if (isoFile.FileExists(path + "//" + fileName))
            {
                filestream = isoFile.OpenFile(path + "//" + fileName, FileMode.Open, FileAccess.Read);
                return filestream;
            }
            return null;
        }
    }
}
