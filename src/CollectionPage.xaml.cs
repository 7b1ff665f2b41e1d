/*
 * Lists the saved favourites in a multiselect list, lets the user delete the selected ones or
 * clear them all, and opens a tapped entry on DetailPage. Each change goes through Address, which
 * saves at once, and the list is then rebound to a fresh collection read back from the stored
 * tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;

namespace VOA
{
    public partial class CollectionPage : PhoneApplicationPage
    {
        private Address add;
        ToastPrompt tp;
        public CollectionPage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A new Address is created on every load, so the list shows what is currently saved.
            add = new Address();
            CollectionmultiselectList.ItemsSource = add.AllObservableCollection(Postion.Favorite);
        }

        private void DeleteBarIconButton_Click(object sender, EventArgs e)
        {

            IList items = CollectionmultiselectList.SelectedItems;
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
                // Favourites are removed without deleting any stored file.
                add.Delete(Postion.Favorite, li, false);
            }

            // The shown collection is a copy of the tree, so it is rebuilt after the deletes to
            // show the change.
            CollectionmultiselectList.ItemsSource = add.AllObservableCollection(Postion.Favorite);
        }


        private void ClearBarMenuItem_Click(object sender, EventArgs e)
        {
            add.Clear(Postion.Favorite);
            tp = new ToastPrompt();
            tp.Title = "VOA";
            tp.Message = "清除所有成功!";
            tp.TextOrientation = System.Windows.Controls.Orientation.Horizontal;
            tp.Show();

            CollectionmultiselectList.ItemsSource = add.AllObservableCollection(Postion.Favorite);
        }
        private void HyperlinkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            HyperlinkButton link = sender as HyperlinkButton;
            // The entry's Url comes from CommandParameter and is escaped into the url query value.
            NavigationService.Navigate(new Uri("/DetailPage.xaml?url=" + Uri.EscapeDataString(link.CommandParameter.ToString()), UriKind.Relative));
        }
    }
}
