// Stand-in for the ksp report library, which is outside this project and can't be had here.
// printMain writes the request it got (preview or print, report id, parameters, printer) to
// standard output and returns true; it renders and prints nothing.
using System;

namespace ksp
{
    public class ReportUtil
    {
        public bool printMain(string[] args, string printerId)
        {
            Console.WriteLine("ReportUtil.printMain " + (args[0] == "1" ? "preview" : "print")
                + " report=" + (args.Length > 1 ? args[1] : "")
                + " params=" + string.Join(",", args, Math.Min(2, args.Length), Math.Max(0, args.Length - 2))
                + " printer=" + printerId);
            return true;
        }
    }
}
