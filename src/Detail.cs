/*
 * Plain data holder for an article's title, description text and address, with no behavior of its
 * own.
 */
namespace VOA
{
    public class Detail
    {
        public string Title { get; set; }
        public string Discription { get; set; }
        public string Url { get; set; }
    }
}
