/*
 * Handles the about page's three actions by handing work to phone launchers: a feedback email with
 * a preset recipient, subject and body, the store review screen, and a share email whose body
 * carries the app's store identifier. Each handler builds a fresh task object and calls Show, so
 * nothing is kept between clicks.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using System.Xml.Linq;

namespace VOA
{
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }

        private void EmailHyperlink_Click(object sender, RoutedEventArgs e)
        {

            EmailComposeTask emailCom = new EmailComposeTask();
            emailCom.To = "feedback@voa-app.example";
            emailCom.Subject = "VOA 反馈信息";
            emailCom.Body = "请键入内容！";
            emailCom.Show();
        }

        /// <summary>
        /// 评价按钮事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RateBarIconButton_Click(object sender, EventArgs e)
        {
            MarketplaceReviewTask revTask = new MarketplaceReviewTask();
            revTask.Show();
        }
        /// <summary>
        /// 分享按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void shareBarIconButton_Click(object sender, EventArgs e)
        {
            // The detail task serves as a holder for the identifier read from the manifest; its
            // ContentIdentifier gets the App element's ProductID with braces trimmed from both
            // ends, so "{abc}" becomes "abc".
            MarketplaceDetailTask appDetails = new MarketplaceDetailTask();
            // The store knows the app by the ProductID of its manifest.
            using (Stream manifest = Application.GetResourceStream(new Uri("WMAppManifest.xml", UriKind.Relative)).Stream)
                appDetails.ContentIdentifier = XElement.Load(manifest).Element("App").Attribute("ProductID").Value.Trim('{', '}');
            EmailComposeTask emailCom = new EmailComposeTask();

            emailCom.Subject = " 赶快使用Nimbo VOA吧";
            // The body ends with the bare identifier text, not a store link.
            emailCom.Body = "Nimbo Voa 是一款不错的应用，快来试试吧:" + appDetails.ContentIdentifier;
            emailCom.Show();
        }
    }
}
