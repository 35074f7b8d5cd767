using System;
using System.IO;
using UnityEngine;

namespace DorreMex.Photosphere.Example
{
    /// <summary>
    /// Starts the app as Unity would and reads commands from standard input, one a line, printing
    /// the screen after each. Option: --data DIR, the app's data folder (default ./photosphere-data),
    /// where the library is kept for the next start.
    /// </summary>
    public static class Program
    {
        private const string c_Commands = "commands: click NAME | hold NAME SECONDS | type NAME TEXT | key escape | popup N | pick PATH | cancel | rotate | drag DX DY | frames N | show | quit";

        public static int Main(string[] args)
        {
            string dataPath = "photosphere-data";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataPath = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: dotnet run --project example [-- --data DIR] < commands");
                    return 2;
                }
            }

            Debug.printToConsole = Environment.GetEnvironmentVariable("PHOTOSPHERE_LOG") != null;
            Host host = Host.Start(Path.GetFullPath(dataPath));
            Console.WriteLine(c_Commands);
            Console.Write(host.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                string output = host.Execute(line);
                if (output == null) break;
                Console.Write(output.EndsWith("\n") ? output : output + Environment.NewLine);
                if (Application.quitRequested) break;
            }
            return 0;
        }
    }
}
