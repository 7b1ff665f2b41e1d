/*
 * Shows the stored history entries in a multiselect list and lets the user delete the selected
 * ones, copy them to favourites, clear all history, go to AboutPage, or open an entry on
 * DetailPage. Every action goes through the one Address created when the page loads. After a
 * change to the history, the list is rebound to a fresh collection read from the stored tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;

namespace VOA
{
    public partial class RecentDetail : PhoneApplicationPage
    {

        private Address add;
        ToastPrompt tp;
        public RecentDetail()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Created on each load so the list shows the currently saved history.
            add = new Address();
            RecentmultiselectList.ItemsSource = add.AllObservableCollection(Postion.History);
        }

        private void DeleteBarIconButton_Click(object sender, EventArgs e)//删除
        {
            IList items = RecentmultiselectList.SelectedItems;
            // With nothing selected only a toast is shown and nothing changes.
            if (items.Count == 0)
            {
                tp = new ToastPrompt();
                tp.Title = "VOA";
                tp.Message = "无选择条目!";
                tp.TextOrientation = System.Windows.Controls.Orientation.Horizontal;
                tp.Show();
                return;
            }

            foreach (object o in items)
            {
                Item li = o as Item;
                // Passing true also deletes the stored file of each removed entry.
                add.Delete(Postion.History, li, true);
            }
            // Rebound because the shown collection is a copy that the deletes do not update.
            RecentmultiselectList.ItemsSource = add.AllObservableCollection(Postion.History);
        }

        private void AddBarIconButton_Click(object sender, EventArgs e)//收藏添加
        {
            IList items = RecentmultiselectList.SelectedItems;
            if (items.Count == 0)
            {
                tp = new ToastPrompt();
                tp.Title = "VOA";
                tp.Message = "无选择条目!";
                tp.TextOrientation = System.Windows.Controls.Orientation.Horizontal;
                tp.Show();
                return;
            }
            foreach (object o in items)
            {
                Item li = o as Item;
                // Each Add saves on its own; a selected entry already in favourites is moved to
                // the front, not duplicated.
                add.Add(Postion.Favorite, li);
            }
            tp = new ToastPrompt();
            tp.Title = "VOA";
            tp.Message = "添加成功!";
            tp.TextOrientation = System.Windows.Controls.Orientation.Horizontal;
            tp.Show();
        }


        private void ClearBarMenuItem_Click(object sender, EventArgs e)
        {

            // Clearing history also clears the history files through Address.
            add.Clear(Postion.History);
            tp = new ToastPrompt();
            tp.Title = "VOA";
            tp.Message = "清除成功!";
            tp.TextOrientation = System.Windows.Controls.Orientation.Horizontal;
            tp.Show();

            RecentmultiselectList.ItemsSource = add.AllObservableCollection(Postion.History);
        }


        private void AboutBarMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/AboutPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The bound Url travels to DetailPage as the "url" query value, escaped so that its own
        /// query characters stay in it.
        /// </summary>
        private void HyperlinkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            HyperlinkButton link = sender as HyperlinkButton;
            NavigationService.Navigate(new Uri("/DetailPage.xaml?url=" + Uri.EscapeDataString(link.CommandParameter.ToString()), UriKind.Relative));
        }
    }
}
