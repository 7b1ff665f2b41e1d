/*
 * Kinds of downloaded text; the member name becomes the file extension.
 */
using System.IO.IsolatedStorage;
using System.Windows;

namespace VOA
{
    //下载内容类型
    public enum DownFileType
    {
        htm,
        lrc
    }
}
