/*
 * Loads one XML document, from a stream or from an isolated-storage file, and returns text lists
 * taken from it. SetStream or SetFileSource comes first; each query method walks descendants of
 * the loaded root and collects values into a new ObservableCollection. Query errors, including a
 * query before any document is loaded, are swallowed and yield whatever was collected so far,
 * often an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.IO;
namespace VOA
{
    public class XmlReader
    {
        /// <summary>
        /// Null until a load succeeds; a later load replaces it, and SetStream with a null stream
        /// leaves it as it was.
        /// </summary>
        private XElement xelement;
        /// <summary>
        /// 初始化Xml读取类
        /// </summary>
        public XmlReader()
        {
        }
        /// <summary>
        /// 设置流
        /// </summary>
        /// <param name="stream">网络流</param>
        public void SetStream(Stream stream)
        {
            // The stream is rewound before loading and disposed afterward, so the caller cannot
            // use it again.
            if (stream != null)
            {
                using (stream)
                {
                    stream.Position = 0;
                    xelement = XElement.Load(stream);
                }
            }
        }
        public void SetFileSource(string filename)
        {
            // FileMode.Open requires the file to exist; the exception otherwise is not caught
            // here.
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(filename, FileMode.Open, iso))
            {
                xelement = XElement.Load(isoStream);
            }
        }

        /// <summary>
        /// 读取Xml文件指定节点
        /// </summary>
        /// <param name="node">节点名称</param>
        /// <returns></returns>
        public ObservableCollection<string> Read(string node)
        {
            // Collects the full text of every descendant with this name, nested text included, so
            // <a><b>x</b><b>y<c>z</c></b></a> with "b" gives "x" and "yz".
            IEnumerable<XElement> Nodes = null;
            ObservableCollection<string> result = new ObservableCollection<string>();
            try
            {
                Nodes = xelement.Descendants(node);
                foreach (XElement e in Nodes)
                {
                    result.Add(e.Value);
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// 读取节点下的元素值
        /// </summary>
        /// <param name="element">节点名称</param>
        /// <param name="node">元素名称</param>
        /// <returns></returns>
        public ObservableCollection<string> ReadNext(string element, string node)
        {
            ObservableCollection<string> result = new ObservableCollection<string>();
            try
            {
                // Finds descendants named element, then their direct children named node, so
                // element "item" with node "title" gives each item's title text in document order.
                IEnumerable<XElement> Nodes = xelement.Descendants(element);
                Nodes = Nodes.Elements(node);
                foreach (XElement e in Nodes)
                {
                    result.Add(e.Value);
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// 读取节点的属性
        /// </summary>
        /// <param name="node">节点名称</param>
        /// <param name="attr">属性名称</param>
        /// <returns></returns>
        public ObservableCollection<string> ReadAttr(string node, string attr)
        {
            ObservableCollection<string> result = new ObservableCollection<string>();
            try
            {
                IEnumerable<XElement> Nodes = null;
                Nodes = xelement.Descendants(node);
                foreach (XElement e in Nodes)
                {
                    // A node without the attribute makes Attribute return null and Value throw;
                    // the catch then ends the loop, and values gathered before that node are still
                    // returned.
                    result.Add(e.Attribute(attr).Value);
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// 读取节点中的文本
        /// </summary>
        /// <param name="node">节点名称</param>
        /// <returns></returns>
        public ObservableCollection<string> ReadNode(string node)
        {
            // Gives the same result as Read for the same name.
            ObservableCollection<string> result = new ObservableCollection<string>();
            try
            {
                IEnumerable<XElement> Nodes = null;
                Nodes = xelement.Descendants(node);
                foreach (XElement e in Nodes)
                {
                    result.Add(e.Value);
                }
            }
            catch { }
            return result;
        }

    }
}
