using System.ServiceProcess;

namespace DorraBex
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            // Runs the service until the service control manager stops it.
            ServiceBase.Run(new DorraBex(args));
        }
    }
}
