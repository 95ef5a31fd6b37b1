using System;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace basic_sample
{
    /// <summary>
    /// Console start: opens the driver, runs each example named on the command line with the board
    /// and axis numbers that follow its name, prints what it returns, and closes the driver.
    /// Usage: basic_sample &lt;example&gt; [board-or-axis numbers...] [&lt;example&gt; numbers...]
    /// Parameters named Board_ID take the first number; axis parameters take the numbers after it
    /// (an example without a board takes all numbers as axes).
    /// </summary>
    static class Program
    {
        internal static int Main(string[] args)
        {
            MethodInfo[] examples = typeof(Class_Motion).GetMethods(BindingFlags.Public | BindingFlags.Static);
            if (args.Length == 0 || !args.Where(a => !int.TryParse(a, out _)).All(a => examples.Any(m => m.Name == a)))
            {
                Console.WriteLine("Examples: " + string.Join(" ", examples.Select(m => m.Name)));
                return 1;
            }
            int cardNum = 0;
            Console.WriteLine("APS_initial: " + APS168_W64.APS168.APS_initial(ref cardNum, 0) + ", cards 0x" + cardNum.ToString("X"));
            for (int i = 0; i < args.Length; i++)
            {
                int[] numbers = args.Skip(i + 1).TakeWhile(a => int.TryParse(a, out _)).Select(int.Parse).ToArray();
                MethodInfo example = examples.First(m => m.Name == args[i]);
                bool hasBoard = example.GetParameters().Any(p => p.Name == "Board_ID");
                int[] axes = numbers.Skip(hasBoard ? 1 : 0).ToArray();
                object[] values = example.GetParameters().Select(p =>
                    p.Name == "Board_ID" ? numbers[0] :
                    p.ParameterType == typeof(int[]) ? axes :
                    p.ParameterType.IsByRef ? 0 : (object)axes[0]).ToArray();
                object result = example.Invoke(null, values);
                Console.WriteLine(example.Name + ": " + (result ?? "done") + string.Concat(example.GetParameters()
                    .Where(p => p.ParameterType.IsByRef).Select(p => ", " + p.Name + " = " + values[p.Position])));
                i += numbers.Length;
            }
            APS168_W64.APS168.APS_close();
            return 0;
        }
    }
}
