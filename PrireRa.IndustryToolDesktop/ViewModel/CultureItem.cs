/*
 * Holds a title and a name as one plain data item.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class CultureItem
    {
        public string Title { get; set; }
        public string Name { get; set; }
    }
}
