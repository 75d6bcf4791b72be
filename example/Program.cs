// Plays the COM client's part: creates KNmHfare and calls it as a client program would.
// Run as `mono Example.exe HOST PORT` against an application server.
using System;
using System.Linq;
using KNmHfareBD;

class Program
{
    /// <summary>
    /// Renders nested object arrays recursively inside braces. For example, { "2026", "12" } prints
    /// as {2026, 12}. Any other value, null included, goes through Convert.ToString.
    /// </summary>
    static string Show(object value)
    {
        var items = value as object[];
        return items == null ? Convert.ToString(value) : "{" + string.Join(", ", items.Select(Show)) + "}";
    }

    static void Main(string[] args)
    {
        using (var server = new KNmHfare())
        {
            // Host and port come from the command line as given; with fewer than two arguments
            // this line throws IndexOutOfRangeException.
            server.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            // Logs in first. The tests show the client keeps this array to log in again when a
            // later call finds its connection lost.
            int login = server.ProgramLogin(new object[] { "admin", "secret" }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + Show(dataOut) + " " + error);

            int count;
            object parameters = new object[] { "2026", "12" };
            object ownerData = "";
            // Params and OwnerData are passed by ref because the client may replace them; the
            // tests show Params coming back as "".
            object records = server.AS_GetRecords("Nomina", -1, out count, 0, "SELECT * FROM NOMINA", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + count + " records " + Show(records));

            int rows = server.EjecutarSQL(new object[] { "UPDATE EMPLEADOS SET ACTIVO = 1" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + rows + " " + Show(dataOut) + " " + error);

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor().ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
