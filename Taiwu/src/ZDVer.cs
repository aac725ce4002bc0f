/*
 * The editor's version, which Logger writes at the head of every log.
 */
namespace Taiwu
{
    public static class ZDVer
    {
        public static string Ver => typeof(ZDVer).Assembly.GetName().Version.ToString();
    }
}
