/*
 * Holds a support flag and a type string that defaults to empty.
 */
namespace TelvoTro
{
    public class BackgroundResult
    {
        public bool bIsSupport;
        public string strType = "";
    }
}
