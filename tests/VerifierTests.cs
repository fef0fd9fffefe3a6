/*
 * Tests the verifier by running it as a separate program on the example instance and solution
 * files, or on copies with one piece of text replaced, and asserting on what it prints. Run starts
 * the program and returns its standard output. Changed writes the altered copy, and RunChanged
 * picks which of the two files gets altered while the other stays the original example. The checks
 * cover usage, missing files, feasible routes, each broken rule, the plug schedule and overlaps,
 * the recomputed cost, verbose tracing and a malformed solution head.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Verifier18.Tests
{
    // Program keeps what it reads in static fields, so every check starts the built program
    // in a process of its own and reads what it prints.
    public class VerifierTests
    {
        /// <summary>
        /// The example files are looked up beside the test assembly, so they must be copied into
        /// the build output.
        /// </summary>
        static readonly string Examples = Path.Combine(AppContext.BaseDirectory, "examples");
        static readonly string Instance = Path.Combine(Examples, "instance.txt");
        static readonly string Solution = Path.Combine(Examples, "solution.csv");

        static string Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            // The assembly that holds Node is the program under test, and dotnet runs that dll
            // with the given arguments.
            start.ArgumentList.Add(typeof(Node).Assembly.Location);
            foreach (string a in args) start.ArgumentList.Add(a);
            using Process p = Process.Start(start);
            // All standard output is read before WaitForExit, so a child that fills the pipe
            // cannot block while the test waits. Standard error is not redirected and is not
            // checked.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        // Copy of an example file with one piece of text changed, in a temporary folder.
        static string Changed(string file, string from, string to)
        {
            string text = File.ReadAllText(file);
            // Fails the test if the text is absent, so an edited example cannot silently run
            // unchanged. Replace changes every occurrence, not just the first.
            Assert.Contains(from, text);
            // Each call gets a fresh temporary folder and keeps the file name, so copies never
            // collide.
            string copy = Path.Combine(Directory.CreateTempSubdirectory().FullName, Path.GetFileName(file));
            File.WriteAllText(copy, text.Replace(from, to));
            return copy;
        }

        static string RunChanged(bool inInstance, string from, string to)
        {
            // When inInstance is true the instance is altered and the original solution is used.
            // Otherwise the original instance is paired with an altered solution.
            return inInstance ? Run(Changed(Instance, from, to), Solution) : Run(Instance, Changed(Solution, from, to));
        }

        [Theory]
        [InlineData]
        [InlineData("help", "a", "b")]
        public void UsageIsPrintedForHelpOrTooFewArguments(params string[] args)
        {
            // Both cases print usage: no arguments at all, and three arguments whose first is
            // "help". Trim drops the trailing newline.
            Assert.Equal("Usage: Verifier18.exe <instance txt file> <solution csv file> [-v]", Run(args).Trim());
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void MissingFileIsReportedAndStops(int missing)
        {
            string[] args = { Instance, Solution };
            // Index 0 replaces the instance path and index 1 the solution path. The whole output
            // must be the one error line, which shows the run stops there.
            args[missing] = Path.Combine(Examples, "absent.txt");
            Assert.Equal("ERROR: File " + args[missing] + " does not exist !", Run(args).Trim());
        }

        [Fact]
        public void FeasibleExampleHasEveryRouteOk()
        {
            string output = Run(Instance, Solution);
            // Each "Vehicle n" line ends with a space before the newline, and lines are separated
            // by "\n" alone.
            Assert.Contains("Vehicle 1 \nRoute Vehicle 1 ok\nVehicle 2 \nRoute Vehicle 2 ok\n", output);
            Assert.DoesNotContain("Error", output);
            // An unused vehicle before a used one: the later vehicles are still checked and costed.
            output = Run(Changed(Instance, "100 2 10", "100 3 10"), Changed(Solution, "\n1;", "\n3;"));
            // "not  used" has two spaces and no newline, so the "Route" line for vehicle 1 follows
            // it on the same line.
            Assert.Contains("Vehicle 1 not  used ...Route Vehicle 1 ok\nVehicle 2 \nRoute Vehicle 2 ok\nVehicle 3 \nRoute Vehicle 3 ok\n", output);
            Assert.EndsWith("\nComputed Obj 104.000 (104.000)\n", output);
        }

        [Theory]
        [InlineData(false, "1;4;0;6;", "1;1;0;6;", "Error vehicle 1 error: sequence of visits not agree with arrival time. Next arrival at 1 instead of 4")]
        [InlineData(false, "1;0;1;5;", "1;0;1;6;", "Error vehicle 1 distance between 0 and 1 (5 6)")]
        [InlineData(false, "0;0;30;8;", "0;0;31;8;", "Error vehicle 1 arrival time between 4 and 0")]
        [InlineData(true, "1 3 12 0 20", "1 3 12 0 4", "Error vehicle 1 time window violated in node 1")]
        [InlineData(false, "0;3;5;15;", "0;3;5;16;", "Error vehicle 1 battery between 0 and 1")]
        [InlineData(false, "0;3;5;15;3;", "0;3;5;15;2;", "Error vehicle 1 load between 0 and 1")]
        [InlineData(false, "22;10;0;2;", "22;10;0;6;", "Error vehicle 1 recharge between 1 and 4")]
        [InlineData(true, "100 2 10", "25 2 10", "Error vehicle 1 max time between 4 and 0")]
        public void EachBrokenRuleIsReportedAndRouteIsNotOk(bool inInstance, string from, string to, string error)
        {
            // Each case changes a single field. It expects both the error line and a NOT ok
            // verdict for vehicle 1.
            string output = RunChanged(inInstance, from, to);
            Assert.Contains(error + "\n", output);
            Assert.Contains("Route Vehicle 1 NOT ok\n", output);
        }

        [Fact]
        public void ErrorInLastVehicleMakesItsRouteNotOk()
        {
            string output = RunChanged(false, "2;3;0;10;", "2;3;0;11;");
            // Vehicle 2 is the last vehicle, so its verdict must still follow its error line.
            Assert.Contains("Error vehicle 2 distance between 3 and 0 (10 11)\nRoute Vehicle 2 NOT ok\n", output);
        }

        [Fact]
        public void PlugScheduleIsListedPerStationAndPlug()
        {
            Assert.Contains("Checking Schedule of Recharging plugs at stations\nStation 4\n"
                + "Stat 4 Plug 1 Vehicle 2 Start 20.000 End 29.000\n"
                + "Stat 4 Plug 2 Vehicle 1 Start 22.000 End 24.000\n", Run(Instance, Solution));
        }

        [Fact]
        public void StopStartingBeforeThePreviousEndsOnOnePlugOverlaps()
        {
            // After the change the output lists vehicle 1 on plug 1, starting at 22 while vehicle
            // 2 holds that plug from 20 to 29. Because 22 < 29, vehicle 1's entry is reported as
            // overlapped.
            string output = RunChanged(false, "0;2;2;22", "0;2;1;22");
            Assert.Contains("Stat 4 Plug 1 Vehicle 2 Start 20.000 End 29.000\n"
                + "Error overlapped schedule Stat 4 Plug 1 Vehicle 1 Start 22.000 End 24.000\n", output);
        }

        [Fact]
        public void CostIsRecomputedDistanceTimesCoefficient()
        {
            Assert.EndsWith("\nComputed Obj 104.000 (104.000)\n", Run(Instance, Solution));
            // A wrongly reported distance leaves the recomputed cost as it is.
            Assert.EndsWith("\nComputed Obj 104.000 (104.000)\n", RunChanged(false, "1;0;1;5;", "1;0;1;6;"));
        }

        [Fact]
        public void VerboseTracesEveryArc()
        {
            string output = Run(Instance, Solution, "-v");
            Assert.Contains("Orig 0 DestCUST 1 Dist 5.000 (5.000) TT 5.000 Arr 5.000 (5.000)  Depart 17.000", output);
            Assert.Contains("Orig 1 DestSTAT 4 Dist 5.000 (5.000) TT 5.000 Arr 22.000 (22.000)  StartRec 22.000 RecTime 2.000 Depart 24.000", output);
            Assert.Contains("Orig 4 DestDEP 0 Dist 6.000 (6.000) TT 6.000 Arr 30.000 UsedBatt 6.000 BattArr 8.000", output);
            // Without the -v flag no per-arc "Orig" lines are printed.
            Assert.DoesNotContain("Orig", Run(Instance, Solution));
        }

        [Theory]
        [InlineData("Obj;104", "Ob;104", "Error Obj line in ")]
        [InlineData("Time;0.5", "Tim;0.5", "Error Time line in ")]
        [InlineData("Vehicle;Orig", "Veh;Orig", "Error Header line in ")]
        public void MalformedSolutionHeadIsReported(string from, string to, string error)
        {
            string copy = Changed(Solution, from, to);
            // The error names the full path of the altered copy and must be the first line of
            // output.
            Assert.StartsWith(error + copy + "\n", Run(Instance, copy));
        }
    }
}
