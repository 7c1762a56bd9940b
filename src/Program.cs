/*
 * Hands the command-line arguments to CCommandLine's console runner as ZalriNex.
 */
namespace ZalriNex
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            CCommandLine.RunAsConsole(args, "ZalriNex");
        }
    }
}
