/*
 * Keeps the favourite and history link lists as child elements of one XML tree, stored whole in
 * the application's isolated-storage settings under the key "address". The constructor loads that
 * tree or builds an empty one. Each change (Add, Delete, Clear) edits the tree and then writes it
 * back at once, so an Address created later reads the same lists. Each Item becomes an "Item"
 * element whose text is the Url and whose attributes hold title, description and imageUrl, and the
 * list methods turn these back into Items. History is capped at 20 entries, and dropping or
 * deleting a history entry can also remove its stored file through IsolatedStorageControl.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Controls;

namespace VOA
{
    /*
     * 地址类，处理收藏夹，历史等地址信息
     * 超过20条时删除最前面的
     * */
    public class Address
    {
        /// <summary>
        /// Root element with one child element per list; it is null only when Load finds nothing
        /// saved, until the constructor builds the default.
        /// </summary>
        private XElement address;                                       //地址树
        private IsolatedStorageControl isoControl;                      //独立存储控制
        private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;     //应用程序独立设置

        #region Construct
        public Address()                                                //构造函数
        {
            isoControl = new IsolatedStorageControl();
            // Load runs first; only when no saved tree exists is a new Root with empty Favorite
            // and History children built.
            Load();
            if (address == null)
            {
                address = new XElement("Root");
                address.Add(new XElement("Favorite"));                  //优先于History
                address.Add(new XElement("History"));
            }
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Gives the child element name used for a list; any value not listed falls to "Other".
        /// </summary>
        private string ConvertPosition(Postion position)                //转换位置类型
        {
            switch (position)
            {
                case Postion.History: return "History";
                case Postion.Favorite: return "Favorite";
                case Postion.Root: return "Root";
                default: return "Other";
            }
        }
        #endregion

        #region  Address Operate
        public void Add(Postion position, Item item)                    //添加项到哪里
        {
            // An entry with the same Url is removed first, without deleting its file, so adding it
            // again moves it to the front instead of duplicating it.
            if (IsAddressExisted(position, item))                       //如果存在删除
            {
                Delete(position, item, false);
                Save();
            }

            if (position == Postion.History)                            //如果是历史记录
            {
                XElement temp = new XElement("Item", item.Url);         //声明新一个XML元素，设置属性不同
                temp.Add(new XAttribute("title", item.Title));
                temp.Add(new XAttribute("description", item.Description));
                temp.Add(new XAttribute("imageUrl", item.ImageUrl));
                address.Element(ConvertPosition(position)).AddFirst(temp);
                // Newest entries sit first, so when a 21st entry is added the last (oldest) one is
                // dropped and its stored file deleted, leaving 20.
                if (address.Element(ConvertPosition(position)).Elements().Count() > 20)    //超过20条最后一条删除
                {
                    XElement e = address.Element(ConvertPosition(position)).Elements().Last();
                    e.Remove();
                    isoControl.DeletePathFile(e.Value);
                }
            }
            else
            {
                XElement tempitem = new XElement("Item", item.Url);         //声明新一个XML元素，设置属性不同
                tempitem.Add(new XAttribute("title", item.Title));
                tempitem.Add(new XAttribute("description", item.Description));
                tempitem.Add(new XAttribute("imageUrl", item.ImageUrl));
                // Favorites have no cap; new entries also go to the front.
                address.Element(ConvertPosition(position)).AddFirst(tempitem);  //按栈排序，先进后出
               
            }
            Save();
        }

        public bool IsAddressExisted(Postion position, Item item)       //是否存在
        {
            // Matches on Url only; the query selects the passed item itself, so only the number of
            // matches is used.
            IEnumerable<Item> list = from temp in address.Element(ConvertPosition(position)).Elements("Item")
                                     where temp.Value == item.Url
                                     select item;
            int i = 0;
            foreach (Item it in list)
                i++;
            if (i == 0)
                return false;
            return true;
        }

        public void Delete(Postion position, Item item, bool deleteFile)    //删除项
        {
            // ToList takes a snapshot so an element can be removed inside the loop; only the first
            // element with the same Url is removed.
            foreach (XElement xe in address.Element(ConvertPosition(position)).Elements().ToList())
            {
                string s = xe.Value;
                if (s == item.Url)
                {
                    xe.Remove();
                    if (!deleteFile)    //删除历史，不删除文件
                        break;
                    isoControl.DeletePathFile(s);
                    break;
                }
            }
            Save();
        }

        public void Clear(Postion postion)                              //清除
        {
            // Empties the whole list and saves; for History the history files are cleared as well.
            address.Element(postion.ToString()).RemoveNodes();
            Save();
            if (postion == Postion.History)
                isoControl.ClearHistoryFile();
        }
        #endregion

        #region IO 
        private void Load()                 //加载
        {
            XElement temp;
            if (settings.TryGetValue("address", out temp))
            {
                address = temp;
            }
        }

        private void Save()                 //保存
        {
            if (address != null)
            {
                // The whole tree is stored as one settings value, and settings.Save persists it.
                settings["address"] = address;
                settings.Save();
            }
        }
        #endregion


        #region shield
        public ObservableCollection<Item> AllObservableCollection(Postion position)         //转换为Item集合
        {
            ObservableCollection<Item> items = new ObservableCollection<Item>();
            Item item;
            // Each element is read as having the three attributes that Add writes.
            foreach (XElement xe in address.Element(ConvertPosition(position)).Elements().ToList())
            {
                item = new Item();
                item.Title = xe.Attribute("title").Value;
                item.Url = xe.Value;
                item.ImageUrl = xe.Attribute("imageUrl").Value;
                item.Description = xe.Attribute("description").Value;
                items.Add(item);
            }
            return items;
        }

        public ObservableCollection<Item> RecentObservableCollection()  //最近几日历史
        {
            ObservableCollection<Item> items = new ObservableCollection<Item>();
            Item item;
            int count = 0;
            foreach (XElement xe in address.Element(ConvertPosition(Postion.History)).Elements().ToList())
            {
                // The check comes before adding, so counts 0 to 8 each add an item and at most the
                // nine newest history entries are returned.
                if (count > 8)
                    return items;
                item = new Item();
                item.Title = xe.Attribute("title").Value;
                item.Url = xe.Value;
                item.ImageUrl = xe.Attribute("imageUrl").Value;
                item.Description = xe.Attribute("description").Value;
                items.Add(item);
                count++;
            }
            return items;
        }
       #endregion
    }

}
