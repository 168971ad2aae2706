// The library's example: fills a GearsParameter from the command line, calls one public
// GProduction method by its name, the way a caller would, and prints the returned text.
// The connection string comes from the setting GEARS_CONNECTION; by default it points at the
// SQL Server stand-in from stubs/ on this machine, port 14330.
using System;
using System.Data.SqlClient;
using System.Reflection;
using GearsProduction;
using GearsParameter = GearsLibrary.Gears.GearsParameter;

namespace GearsExample
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.Error.WriteLine("usage: METHOD DOCNO USERID TRANSTYPE FACTOR [TABLE]");
                return 2;
            }

            GearsParameter gp = new GearsParameter();
            gp._DocNo = args[1];
            gp._UserId = args[2];
            gp._TransType = args[3];
            gp._Factor = int.Parse(args[4]);
            gp._Table = args.Length > 5 ? args[5] : null;
            gp._Connection = Environment.GetEnvironmentVariable("GEARS_CONNECTION") ?? "Server=127.0.0.1,14330;User Id=sa;Password=sa";

            MethodInfo method = typeof(GProduction).GetMethod(args[0], new Type[] { typeof(GearsParameter) });
            if (method == null)
            {
                Console.Error.WriteLine("GProduction has no public method " + args[0] + "(GearsParameter)");
                return 2;
            }

            try
            {
                string msg = (string)method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { gp }, null);
                Console.Write(msg.Length == 0 ? "(empty: nothing to report)" + Environment.NewLine : msg);
                return 0;
            }
            catch (SqlException e)
            {
                Console.Error.WriteLine("SqlException: " + e.Message);
                return 1;
            }
        }
    }
}
