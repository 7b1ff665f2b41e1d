/*
 * Data holder for a list or history entry; the constructor sets Description to "none" so an entry
 * always has text there rather than null.
 */
using System.Windows.Media.Imaging;
namespace VOA
{
    public class Item
    {
        public string Sort { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public BitmapImage ImageResource { get; set; }

        public Item()
        {
            this.Description = "none";
        }
    }
}
