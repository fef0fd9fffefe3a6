/*
 * Checks an electric-vehicle routing solution against its instance and prints every violation it
 * finds, along with a recomputed cost. Main calls LeggiInput first, which fills the static node,
 * station and customer dictionaries and the scalar parameters. It then sizes Routes from NumV, and
 * LeggiSol adds each solution arc to its vehicle's list. CheckSol replays each route in
 * arrival-time order, recomputing distance, arrival time, battery, load and horizon while
 * recording plug usage in the stations. It then checks that no two recharges on the same plug
 * overlap, and returns total recomputed distance times DistCost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Verifier18
{
    /// <summary>
    /// One row of the NODES section; CheckSol compares type with "C", "S" and "D" to decide whether
    /// to treat the destination as a customer, a station or a depot.
    /// </summary>
    public class Node
    {
        public int id;//node identifier
        public string type;//node type
        public double xcoord;// x coordinate
        public double ycoord;// y coordinate

        //creation of a new node given id, type and x / y coordinates
        public Node(int i, string t, double x, double y)
        {
            id = i;
            type = t;
            xcoord = x;
            ycoord = y;
        }
    }

    /// <summary>
    /// One recharging interval on one plug, with the vehicle number 1-based as printed by CheckSol.
    /// </summary>
    public class RecStop
    {
        public int vehicle;// vehicle index
        public double startRec;// start recharging time
        public double endRec;// end recharging time

        public RecStop(int v, double s, double e)
        {
            vehicle = v;
            startRec = s;
            endRec = e;

        }

    }
    /// <summary>
    /// A station from the RECHARGERS section, together with the recharges scheduled on each of its
    /// plugs.
    /// </summary>
    public class Station
    {
        public int id;// station identifier
        public int numRec;// number of recharging plugs

        /// <summary>
        /// One list per plug, indexed by the 1-based plug number minus one; CheckSol fills these
        /// lists while replaying routes and reads them back for the overlap check.
        /// </summary>
        public List<RecStop>[] vehicleSeq;// recharging plugs are shared on a FCFS basis

        /// <summary>
        /// With n equal to zero the plug array is empty, so any solution arc that names a plug at
        /// this station makes CheckSol throw.
        /// </summary>
        public Station(int i, int n)
        {
            id = i;
            numRec = n;
            vehicleSeq = new List<RecStop>[numRec];
            for (int k = 0; k < numRec; k++)
            {
                vehicleSeq[k] = new List<RecStop>();
            }

        }


    }

    /// <summary>
    /// One row of the CUSTOMERS section; CheckSol uses only the service time and the deadline.
    /// </summary>
    public class Customer
    {
        public int id;// customer id
        public int Q;// customer demand
        public double ST;// customer service time
        public double R; // customer ready time
        public double D;// customer deadline

        // creation of new customer id, demand, service time, ready time and deadline
        public Customer(int i, int q, double st, double r, double d)
        {
            id = i;
            Q = q;
            ST = st;
            R = r;
            D = d;
        }
    }
    /// <summary>
    /// One row of the solution CSV, describing a single arc of one vehicle; the constructor
    /// parameters follow the CSV column order.
    /// </summary>
    public class SolNode
    {
        public int Veh; // vehicle index
        public int Orig;// vertex origin
        public int Dest;// vertex destination
        public double Dist;// distance between origin and destination vertices
        public double Rel;// release time of a truck from the origin node 
        public double Dead;// deadline time to leave origin node (meaningful for routes starting from a station)
        public double ST; // service time (ST is not null only if origin is a customer node)

        /// <summary>
        /// CheckSol subtracts this from the running load at every customer destination and reports
        /// an error if the load drops below zero.
        /// </summary>
        public int DemDest; // load collected in the destination is (load in destination)-(load in origin)- DemDest
        public double ArrTDest; // arrival time at destination
        /// <summary>
        /// After the battery check, CheckSol continues from this reported level, so a single
        /// battery error does not carry into the following arcs.
        /// </summary>
        public double ArrBDest; // battery level at destination
        public int ArrLDest; // load at destination
        public double RecTime; // recharging time at destination
        /// <summary>
        /// Plugs are numbered from 1; CheckSol stores the stop at index PlugUsed - 1, so a value of
        /// 0 or above the station's plug count throws.
        /// </summary>
        public int PlugUsed; // recharging plug used at destination
        public double StartRec;// start recharging time at destination

        public SolNode(int v, int o, int d, double di, double re, double de, double st, int dem, double atd, double abd, int ald, double rt, int pu, double srec)
        {
            Veh = v;
            Orig = o;
            Dest = d;
            Dist = di;
            Rel = re;
            Dead = de;
            ST = st;
            DemDest = dem;
            ArrTDest = atd;
            ArrBDest = abd;
            ArrLDest = ald;
            RecTime = rt;
            PlugUsed = pu;
            StartRec = srec;
        }
    }
    class Program
    {
        /// <summary>
        /// Keyed by node id; LeggiInput's Add throws on a repeated id.
        /// </summary>
        public static Dictionary<int, Node> Dnodi = new Dictionary<int, Node>();// dictionary of the nodes in the instance (key: node id)
        public static Dictionary<int, Station> DStat = new Dictionary<int, Station>();// dictionary of the station in the instance (key: station id)
        public static Dictionary<int, Customer> Dcust = new Dictionary<int, Customer>();// dictionary of the customers in the instance (key: customer id)

        /// <summary>
        /// Because Add throws on an existing key, a vehicle that repeats the same
        /// origin–destination arc stops the program while the solution is being read.
        /// </summary>
        public static Dictionary<string, SolNode> Solution = new Dictionary<string, SolNode>(); // dictionary of the solution (key: string vehicle_origVertex_destinationVertex)

        /// <summary>
        /// Indexed by the 1-based vehicle number minus one, so the Veh column must lie between 1
        /// and NumV.
        /// </summary>
        public static List<SolNode>[] Routes; // list of solution nodes for each vehicle, they must be sorted according to the destination visit time (will be reordered)

        public static int numNodes = 0; // number of nodes in the instance (depot + customers + stations)
        public static int numCust = 0; // number of customers
        public static int numStat = 0; // number of stations

        /// <summary>
        /// CheckSol compares this with the departure time after every arc, allowing a tolerance of
        /// 0.001.
        /// </summary>
        public static int Tmax = 0; // horizon for the open routes 
        public static int NumV = 0; // number of vehicles available

        public static int Capacity = 0; // vehicle capacity
        public static double Speed = 0; // vehicle speed
        public static double DistCost = 0; // transportation cost coefficiant
        public static double Batt = 0; // battery capacity for the vehicles
        /// <summary>
        /// Battery used per unit of distance: an arc of length 20 with Ro 0.5 uses 10.
        /// </summary>
        public static double Ro = 0;// discharging rate
        /// <summary>
        /// Battery gained per unit of recharging time: a RecTime of 10 with Alpha 2 adds 20.
        /// </summary>
        public static double Alpha = 0; // recharging rate

        /// <summary>
        /// Read from the first line of the solution and printed in parentheses next to the
        /// recomputed value.
        /// </summary>
        public static double Obj = 0; // objective value reported in the solution file
        static void Main(string[] args)
        {
            // Fewer than two arguments, or "help" as the first one, prints the usage line and
            // exits without reading anything.
            if (args.Length < 2 || args[0] == "help")
            {
                Console.WriteLine("Usage: " + "Verifier18.exe <instance txt file> <solution csv file> [-v]");
                return;
            }

            if (!File.Exists(args[0]))
            {
                Console.WriteLine("ERROR: File " + args[0] + " does not exist !");
                return;
            }


            if (!File.Exists(args[1]))
            {
                Console.WriteLine("ERROR: File " + args[1] + " does not exist !");
                return;
            }

            // Any third argument turns on verbose output; its text is not checked.
            bool verbose = false;
            if (args.Length > 2)
            {
                verbose = true;
            }

            //Read instance 
            LeggiInput(args[0]);

            //Read solution 
            Routes = new List<SolNode>[NumV];
            // Routes can only be sized after LeggiInput, because NumV comes from the INSTDATA
            // section, and it must exist before LeggiSol adds arcs to it.
            for (int vehIndex = 0; vehIndex < NumV; vehIndex++)
            {
                Routes[vehIndex] = new List<SolNode>();
            }


            LeggiSol(args[1]);

            // Must run after both reads; it also fills the stations' plug lists that its final
            // overlap check reads.
            double checkedObj = CheckSol(verbose);

            Console.WriteLine();
            // Prints the recomputed cost with three decimals, followed by the reported Obj in
            // parentheses for comparison.
            Console.WriteLine("Computed Obj " + checkedObj.ToString("F3") + " (" + Obj.ToString("F3") + ")");
        }

        //check solution validity and cost
        private static double CheckSol(bool verbose)
        {
            // Replays each vehicle from node 0 with a full battery, sets any error flag for the
            // vehicle on any failed check, and accumulates cost; errors are only printed, so the
            // return value is the recomputed cost whether or not the solution is feasible.
            double tot = 0;
            double dis;
            double chec = 0;
            double cur_bat;
            int o;
            double serv = 0;
            double rece = 0;
            int load;

            // Time at which the vehicle leaves its current node; it is reset to zero at the start
            // of each route.
            double tempoAttualeSol = 0;
            bool ok = true;

            for (int k = 0; k < NumV; k++)
            {
                // The status printed here belongs to the previous vehicle, whose 1-based number
                // equals k; the last vehicle's status is printed after the loop.
                if (k > 0)
                {
                    if (ok) System.Console.WriteLine("Route Vehicle " + k + " ok");
                    else System.Console.WriteLine("Route Vehicle " + k + " NOT ok");
                }
                ok = true;
                // Arcs are replayed in ascending order of reported arrival time, so the CSV rows
                // of a vehicle may appear in any order.
                List<SolNode> NodiRoute = Routes[k].OrderBy(e => e.ArrTDest).ToList();

                // An unused vehicle adds nothing to the cost; because ok was already reset to
                // true, it is reported as ok on the next iteration.
                if (NodiRoute.Count == 0)
                {
                    Console.Write("Vehicle " + (k + 1) + " not  used ...");
                    continue;
                }

                // Every route must start from node 0: the first arc's origin is compared with this
                // value.
                o = 0;

                cur_bat = Batt;

                dis = 0;

                // The running load starts at the first arc's reported ArrLoadDest, which means it
                // is taken from the file and not derived from Capacity.
                load = NodiRoute[0].ArrLDest;
                tempoAttualeSol = 0;

                Console.WriteLine("Vehicle " + (k + 1) + " ");
                foreach (SolNode nd in NodiRoute)
                {
                    // A broken chain of visits stops the replay of this vehicle; the distance
                    // summed so far still counts in the cost.
                    if (nd.Orig != o)
                    {
                        Console.WriteLine("Error vehicle " + (k + 1) + " error: sequence of visits not agree with arrival time. Next arrival at " + nd.Orig + " instead of " + o);
                        ok = false;
                        break;
                    }

                    int forNext = nd.Dest;

                    serv = 0;
                    rece = 0;

                    // Euclidean distance between the node coordinates; it must match the reported
                    // Dist to within 0.01.
                    double dist = Math.Sqrt((Dnodi[o].xcoord - Dnodi[forNext].xcoord) * (Dnodi[o].xcoord - Dnodi[forNext].xcoord) + (Dnodi[o].ycoord - Dnodi[forNext].ycoord) * (Dnodi[o].ycoord - Dnodi[forNext].ycoord));
                    if (Math.Abs(dist - nd.Dist) >= 0.01)
                    {
                        Console.WriteLine("Error vehicle " + (k + 1) + " distance between " + o + " and " + forNext + " (" + dist + " " + nd.Dist + ")");
                        ok = false;
                    }
                    // The cost uses this recomputed distance, not the Dist value from the file.
                    dis += dist;
                    double timeNext = dist / Speed;

                    // Arrival is the later of Rel and departure plus travel time: leaving at 10
                    // over distance 20 at speed 2 gives 20, and a Rel of 25 raises it to 25.
                    double tempoArrNd = Math.Max(nd.Rel, tempoAttualeSol + timeNext);
                    if (Math.Abs(nd.ArrTDest - tempoArrNd) >= 0.001)
                    {
                        Console.WriteLine("Error vehicle " + (k + 1) + " arrival time between " + o + " and " + forNext);
                        ok = false;
                    }

                    // Only the deadline is checked at customers; an arrival that exceeds D by more
                    // than 0.001 is an error.
                    if (Dnodi[nd.Dest].type == "C")
                    {
                        if (tempoArrNd - Dcust[nd.Dest].D > 0.001)
                        {
                            Console.WriteLine("Error vehicle " + (k + 1) + " time window violated in node " + nd.Dest);
                            ok = false;
                        }
                    }

                    // Battery drops by distance times Ro: starting at 100 with distance 20 and Ro
                    // 0.5 leaves 90, which must match ArrBattDest to within 0.01 and must not fall
                    // below -0.0011.
                    double ub = dist * Ro;
                    cur_bat = cur_bat - ub;
                    if (cur_bat < -0.0011 || Math.Abs(nd.ArrBDest - cur_bat) > 0.01)
                    {
                        Console.WriteLine("Error vehicle " + (k + 1) + " battery between " + o + " and " + forNext);
                        ok = false;
                    }
                    cur_bat = nd.ArrBDest;

                    double startRecAct = 0;

                    // At a customer the service time comes from the customer record, not from the
                    // ServTime column, and the demand is removed from the load.
                    if (Dnodi[forNext].type == "C")
                    {
                        serv = Dcust[forNext].ST;
                        load = load - nd.DemDest;
                    }

                    else if (Dnodi[forNext].type == "S")
                    {
                        // At a station, battery is raised by RecTime times Alpha, and the interval
                        // from StartRec to StartRec plus RecTime is recorded on the plug used.
                        rece = nd.RecTime;
                        startRecAct = nd.StartRec;
                        cur_bat = cur_bat + nd.RecTime * Alpha;

                        // save the recharge time of the vehicle at the station plug
                        DStat[forNext].vehicleSeq[nd.PlugUsed - 1].Add(new RecStop(k + 1, startRecAct, startRecAct + rece));
                    }

                    // Departure is computed from the reported arrival time: a customer arrival at
                    // 30 with service time 5 gives 35, a station arrival at 30 with StartRec 35
                    // and RecTime 10 gives 45, and at the depot departure equals arrival.
                    tempoAttualeSol = Math.Max(nd.ArrTDest + serv, startRecAct) + rece;
                    if (load < 0)
                    {
                        System.Console.WriteLine("Error vehicle " + (k + 1) + " load between " + o + " and " + forNext);
                        ok = false;
                    }

                    // A recharge may overshoot Batt by at most 0.001: 90 plus 20 against a
                    // capacity of 100 is reported as an error.
                    if (cur_bat > Batt && Math.Abs(cur_bat - Batt) > 0.001)
                    {
                        Console.WriteLine("Error vehicle " + (k + 1) + " recharge between " + o + " and " + forNext);
                        ok = false;
                    }

                    // Departure from any node, including after recharging, must not exceed Tmax by
                    // more than 0.001.
                    if (tempoAttualeSol > Tmax && Math.Abs(tempoAttualeSol - Tmax) > 0.001)
                    {
                        Console.WriteLine("Error vehicle " + (k + 1) + " max time between " + o + " and " + forNext);
                        ok = false;

                    }

                    // chec is a separate departure clock that is used only for the bracketed
                    // arrival times in the verbose output.
                    if (verbose == true)
                    {
                        if (Dnodi[forNext].type == "C")
                        {
                            Console.WriteLine("Orig " + nd.Orig + " DestCUST " + nd.Dest + " Dist " + dist.ToString("F3") + " (" + nd.Dist.ToString("F3") + ") TT " + timeNext.ToString("F3") + " Arr " + tempoArrNd.ToString("F3") + " (" + Math.Max(nd.Rel, chec + timeNext).ToString("F3") + ")  Depart " + (tempoArrNd + serv).ToString("F3") + " UsedBatt " + ub.ToString("F3") + " BattArr " + nd.ArrBDest.ToString("F3") + " BattOrig " + (nd.ArrBDest + ub).ToString("F3") + " LoadDest " + nd.ArrLDest.ToString("F3") + " Dem " + nd.DemDest);

                            chec = tempoArrNd + serv;
                        }

                        if (Dnodi[forNext].type == "S")
                        {
                            Console.WriteLine("Orig " + nd.Orig + " DestSTAT " + nd.Dest + " Dist " + dist.ToString("F3") + " (" + nd.Dist.ToString("F3") + ") TT " + timeNext.ToString("F3") + " Arr " + tempoArrNd.ToString("F3") + " (" + (chec + timeNext).ToString("F3") + ")  StartRec " + nd.StartRec.ToString("F3") + " RecTime " + nd.RecTime.ToString("F3") + " Depart " + (nd.StartRec + nd.RecTime).ToString("F3") + " UsedBatt " + ub.ToString("F3") + " BattArr " + nd.ArrBDest.ToString("F3") + " BattOrig " + (nd.ArrBDest + ub).ToString("F3"));

                            chec = startRecAct + rece;
                        }

                        if (Dnodi[forNext].type == "D")
                        {
                            Console.WriteLine("Orig " + nd.Orig + " DestDEP " + nd.Dest + " Dist " + dist.ToString("F3") + " (" + nd.Dist.ToString("F3") + ") TT " + timeNext.ToString("F3") + " Arr " + tempoArrNd.ToString("F3") + " UsedBatt " + ub.ToString("F3") + " BattArr " + nd.ArrBDest.ToString("F3") + " BattOrig " + (nd.ArrBDest + ub).ToString("F3"));
                            // Reaching a depot resets the verbose clock, so the next printed
                            // expectation starts from time zero.
                            chec = 0;
                        }

                    }

                    o = forNext;
                }
                // Route cost is the total recomputed distance times DistCost, summed over all
                // vehicles that were checked.
                tot += dis * DistCost;
            }

            // Reports the status of the final vehicle, which the loop never reaches for printing.
            if (ok) System.Console.WriteLine("Route Vehicle " + NumV + " ok");
            else System.Console.WriteLine("Route Vehicle " + NumV + " NOT ok");

            // CHECH THAT THERE IS NO OVERLAPPED ACCESS TO THE RECHARGER 
            Console.WriteLine("Checking Schedule of Recharging plugs at stations");
            // The plug check runs only after every route has been replayed, since the replay is
            // what filled each plug's list of stops.
            foreach (KeyValuePair<int, Station> kv in DStat)
            {
                Console.WriteLine("Station " + kv.Key);
                for (int j = 1; j <= kv.Value.numRec; j++)
                {
                    // Sorting by start time allows each stop to be compared only with the stop
                    // just before it on the same plug.
                    List<RecStop> reqService = kv.Value.vehicleSeq[j - 1].OrderBy(e => e.startRec).ToList();
                    double startAct = 0;
                    // A stop that starts more than 0.001 before the previous stop ends is printed
                    // as an overlap; this check does not change the value returned.
                    foreach (RecStop arc in reqService)
                    {
                        //check multiple access to recharging plug
                        if ((arc.startRec - startAct) < -0.001)
                        {
                            Console.WriteLine("Error overlapped schedule Stat " + kv.Key + " Plug " + j + " Vehicle " + arc.vehicle + " Start " + arc.startRec.ToString("F3") + " End " + arc.endRec.ToString("F3"));
                        }
                        else
                        {
                            Console.WriteLine("Stat " + kv.Key + " Plug " + j + " Vehicle " + arc.vehicle + " Start " + arc.startRec.ToString("F3") + " End " + arc.endRec.ToString("F3"));
                        }
                        // The previous end is always replaced by this stop's end, even when that
                        // end is earlier than the one it replaces.
                        startAct = arc.endRec;
                    }
                }
            }

            return tot;
        }


        /**
         * Lettura del file di Input come coordinate di nodi
         *  - nomeFile: nome del file di input da leggere
         */
        public static void LeggiInput(string nomeFile)
        {
            string[] lineFragments;
            // Reads the instance file into the static dictionaries and parameters; section keyword
            // lines switch the current section, and each section's first following line is treated
            // as a header and skipped.
            string[] righe = File.ReadAllLines(nomeFile);

            string curr = null;
            // Fields may be separated by tabs, semicolons, spaces or slashes; runs of separators
            // count as one because empty entries are removed.
            char[] delimiterChars = { '\t', ';', ' ', '/' };

            bool firstLine = true;
            foreach (string line in righe)
            {
                if (line.Length == 0) continue;
                lineFragments = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                // A line whose first token is a section name starts that section and resets its
                // counter, so the next line is taken as the header.
                switch (lineFragments[0])
                {
                    case "NODES":
                        curr = lineFragments[0];
                        numNodes = 0;
                        continue;
                    case "RECHARGERS":
                        curr = lineFragments[0];
                        numStat = 0;
                        continue;

                    case "CUSTOMERS":
                        curr = lineFragments[0];
                        numCust = 0;
                        continue;
                    case "INSTDATA":
                        curr = lineFragments[0];
                        firstLine = true;
                        continue;

                    default:
                        break;
                }


                switch (curr)
                {
                    case "NODES":
                        {
                            // A counter of zero marks the header line; the count therefore ends
                            // one above the number of data rows and is corrected after the loop.
                            if (numNodes > 0)
                            {
                                // Column order is id, x, y, type; coordinates are parsed with the
                                // invariant culture, so the decimal separator must be a dot.
                                Node n = new Node(Int32.Parse(lineFragments[0]), lineFragments[3], Double.Parse(lineFragments[1], System.Globalization.CultureInfo.InvariantCulture), Double.Parse(lineFragments[2], System.Globalization.CultureInfo.InvariantCulture));
                                Dnodi.Add(n.id, n);
                            }
                            numNodes++;
                        }
                        break;

                    case "RECHARGERS":
                        {
                            //Salvataggio servizi di Ricarica
                            if (numStat > 0)
                            {
                                // Column order is station id, then the number of plugs.
                                Station s = new Station(Int32.Parse(lineFragments[0]), Int32.Parse(lineFragments[1]));
                                DStat.Add(s.id, s);
                            }
                            numStat++;
                        }
                        break;
                    case "CUSTOMERS":
                        {
                            //Salvataggio Deadlines
                            if (numCust > 0)
                            {
                                // Column order is id, demand, service time, ready time, deadline.
                                Customer c = new Customer(Int32.Parse(lineFragments[0]), Int32.Parse(lineFragments[1]), Double.Parse(lineFragments[2], System.Globalization.CultureInfo.InvariantCulture), Double.Parse(lineFragments[3], System.Globalization.CultureInfo.InvariantCulture), Double.Parse(lineFragments[4], System.Globalization.CultureInfo.InvariantCulture));
                                Dcust.Add(c.id, c);
                            }
                            numCust++;
                        }
                        break;
                    case "INSTDATA":
                        {
                            // The first INSTDATA line is a header; every later line overwrites all
                            // eight parameters, so the last line wins.
                            if (!firstLine)
                            {
                                Tmax = Int32.Parse(lineFragments[0]);
                                NumV = Int32.Parse(lineFragments[1]);
                                Capacity = Int32.Parse(lineFragments[2]);
                                Speed = Double.Parse(lineFragments[3], System.Globalization.CultureInfo.InvariantCulture);
                                DistCost = Double.Parse(lineFragments[4], System.Globalization.CultureInfo.InvariantCulture);
                                Batt = Double.Parse(lineFragments[5], System.Globalization.CultureInfo.InvariantCulture);
                                Ro = Double.Parse(lineFragments[6], System.Globalization.CultureInfo.InvariantCulture);
                                Alpha = Double.Parse(lineFragments[7], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            firstLine = false;
                        }
                        break;
                    default:
                        break;
                }

            }
            // Subtracts the counted header line: a NODES section with a header and 3 rows counts 4
            // and ends at 3.
            numCust--;
            numNodes--;
            numStat--;


        }


        public static void LeggiSol(string nomeFile)
        {
            string[] lineFragments;
            // Reads the solution file: first an Obj line, then a Time line, then a 14-column
            // header, then one arc per row; a bad header line prints an error and stops reading,
            // leaving the routes empty.
            string[] righe = File.ReadAllLines(nomeFile);

            char[] delimiterChars = { '\t', ';', ' ', '/' };
            int headerLinesRead = 0;

            foreach (string line in righe)
            {
                if (line.Length == 0) continue;
                lineFragments = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

                // headerLinesRead acts as a small state machine: values 0 to 2 expect the three
                // header lines, and any higher value means data rows.
                switch (headerLinesRead)
                {
                    case 0:
                        //read objective function value, e.g., Obj; 706
                        {
                            if (lineFragments[0] != "Obj")
                            {
                                Console.WriteLine("Error Obj line in {0}", nomeFile);
                                return;
                            }
                            // Decimal commas are converted to dots before parsing, so "706,5"
                            // reads as 706.5; commas are not separators and stay inside the token.
                            Obj = Double.Parse(lineFragments[1].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                            headerLinesRead++;
                        }
                        break;
                    case 1:
                        {
                            if (lineFragments[0] != "Time")
                            {
                                Console.WriteLine("Error Time line in {0}", nomeFile);
                                return;
                            }
                            headerLinesRead++;
                        }
                        break;
                    case 2:
                        {
                            // The column names must match exactly and in this order, since data
                            // rows are parsed by position.
                            if (lineFragments[0] != "Vehicle" || lineFragments[1] != "Orig" || lineFragments[2] != "Dest" || lineFragments[3] != "Dist" || lineFragments[4] != "Rel" || lineFragments[5] != "Dead" || lineFragments[6] != "ServTime" || lineFragments[7] != "DemDest" || lineFragments[8] != "ArrTimeDest" || lineFragments[9] != "ArrBattDest" || lineFragments[10] != "ArrLoadDest" || lineFragments[11] != "RecTime" || lineFragments[12] != "PlugUsed" || lineFragments[13] != "StartRecharging")
                            {
                                Console.WriteLine("Error Header line in {0}", nomeFile);
                                return;
                            }
                            headerLinesRead++;
                        }
                        break;
                    default:
                        {
                            if (headerLinesRead < 3)
                            {
                                Console.WriteLine("Error missing some initial lines in {0}", nomeFile);
                                return;
                            }

                            // Every non-integer column gets the same comma-to-dot conversion as
                            // Obj; integer columns are parsed as they stand.
                            SolNode nn = new SolNode(Int32.Parse(lineFragments[0]), Int32.Parse(lineFragments[1]), Int32.Parse(lineFragments[2]), Double.Parse(lineFragments[3].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), Double.Parse(lineFragments[4].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), Double.Parse(lineFragments[5].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), Double.Parse(lineFragments[6].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), Int32.Parse(lineFragments[7]), Double.Parse(lineFragments[8].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), Double.Parse(lineFragments[9].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), Int32.Parse(lineFragments[10]), Double.Parse(lineFragments[11].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), Int32.Parse(lineFragments[12]), Double.Parse(lineFragments[13].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture));

                            // The key is vehicle, origin and destination joined with underscores,
                            // so a repeated arc for the same vehicle throws here.
                            Solution.Add(String.Format("{0}_{1}_{2}", nn.Veh, nn.Orig, nn.Dest), nn);
                            // Vehicle numbers in the file are 1-based, and each arc is added to
                            // the route of its own vehicle.
                            Routes[nn.Veh - 1].Add(nn);

                        }
                        break;
                }
            }

            return;
        }
    }
}
