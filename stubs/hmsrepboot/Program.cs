// Stand-in for hmsrepboot.exe, the report program outside this project that
// BaseSimpleLogic.outputReportExec starts through FileUtil.execProcess. It renders nothing: it
// writes the request it got (preview or print, report id, parameters) to standard output and
// exits 0, or exits 1 when it got no report id.
using System;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("hmsrepboot: no report id");
            return 1;
        }
        Console.WriteLine("hmsrepboot " + ("1".Equals(args[0]) ? "preview" : "print")
            + " report=" + args[1] + " params=" + string.Join(",", args, 2, args.Length - 2));
        return 0;
    }
}
