/*
 * Holds an empty internal class with only a parameterless constructor.
 */
namespace TorvoTix
{
    internal class TorvoTix
    {
        public TorvoTix()
        {
        }
    }
}
