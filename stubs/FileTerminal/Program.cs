// Stand-in for the card terminal's file-exchange program: answers each command written to the command file in the answer file.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace FileTerminal
{
    static class Program
    {
        // FileTerminal.exe <command file> <answer file>; runs until it is stopped.
        static void Main(string[] args)
        {
            DateTime seen = File.GetLastWriteTimeUtc(args[0]);
            Console.WriteLine("ready");
            while (true)
            {
                Thread.Sleep(100);
                DateTime written = File.GetLastWriteTimeUtc(args[0]);
                if (written == seen)
                    continue;
                seen = written;
                Thread.Sleep(50);
                File.WriteAllText(args[1], Answer(File.ReadAllText(args[0])) + Environment.NewLine);
            }
        }

        // Answers "status;code;text": a well-formed Card or Refund command is accepted (0;0), anything else refused.
        static string Answer(string command)
        {
            Match m = Regex.Match(command.Trim(), @"^-type (Card|Refund) -amount (\d+) -refnr (\d+)$");
            if (!m.Success)
                return "1;1;Ukendt kommando: " + command.Trim();
            return $"0;0;{m.Groups[1].Value} {m.Groups[2].Value} ore ref {m.Groups[3].Value} godkendt";
        }
    }
}
