/*
 * Removes cached articles from isolated storage: one article's folder, every folder whose name
 * starts with "http", or the whole store together with the app settings. Each method swallows any
 * exception, so a failure partway leaves the remaining files in place without notice.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
namespace VOA
{
    public class IsolatedStorageControl
    {
        IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// Takes the article's web address and maps it with PageData.ConverUriToFileName to the
        /// folder name the cache uses; the files are deleted first because only an empty folder can
        /// be removed.
        /// </summary>
        public void DeletePathFile(string netUrl)
        {
            try
            {
                string localUrl = PageData.ConverUriToFileName(netUrl);
                if (!isoFile.DirectoryExists(localUrl))
                    return;
                //得到该文件夹下所有的文件名      
                string[] _sFileName = isoFile.GetFileNames(localUrl + "/*");
                foreach (string file in _sFileName)
                {
                    //删除所有的文件  
                    isoFile.DeleteFile(localUrl + "/" + file);
                }
                //删除空的文件夹  
                isoFile.DeleteDirectory(localUrl);
            }
            catch { }
        }
        public void ClearAll()
        {
            try
            {
                // Removes the entire store, not only article folders, then clears all app
                // settings.
                isoFile.Remove();
                IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
                appSettings.Clear();
            }
            catch { }
        }
        public void ClearHistoryFile()
        {
            try
            {
               // These names are already converted and hold none of / ? & :, so the conversion
               // inside DeletePathFile leaves them unchanged.
               string[] directNames=  isoFile.GetDirectoryNames("http*");
               foreach (string dir in directNames)
               {
                   DeletePathFile(dir);
               }
            }
            catch { }
        }
    }

}
