/*
 * Declares a list item click callback taking an item name and sender.
 */
namespace WelnoDex.Module
{
	public delegate void ListItemClickHandler(string name, object sender);
}
