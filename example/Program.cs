// Does the desktop program's part: Example.exe HOST PORT USER PASSWORD
using System;
using KNmIpconBD;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Expects four arguments in the order host, port, user, password; fewer makes args
        /// indexing throw before any connection is made.
        /// </summary>
        static void Main(string[] args)
        {
            using (var knmIpcon = new KNmIpcon())
            {
                // Set_Appserver comes first because every later call goes through the session it
                // opens.
                knmIpcon.Set_Appserver(args[0], args[1]);
                object pDataOUT;
                string pStError;
                // A return of 1 means the login was refused and pStError holds the reason, so the
                // example stops there.
                int rt = knmIpcon.ProgramLogin(new object[] { args[2], args[3] }, out pDataOUT, out pStError);
                if (rt == 1)
                {
                    Console.WriteLine(pStError);
                    return;
                }
                // The cast assumes pDataOUT came back as an object array.
                Console.WriteLine("ProgramLogin: " + rt + " " + string.Join(", ", (object[])pDataOUT));
                int recsOut;
                // DBNull.Value stands for no parameters.
                object pParams = DBNull.Value;
                object ownerData = "";
                object registros = knmIpcon.AS_GetRecords("clientes", -1, out recsOut, 0, "SELECT * FROM clientes", ref pParams, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + registros + " (" + recsOut + ")");
                // The array holds the SQL text followed by the values for its placeholders, in
                // order.
                rt = knmIpcon.EjecutarSQL(new object[] { "UPDATE clientes SET activo = ? WHERE id = ?", 1, 7 }, out pDataOUT, out pStError);
                Console.WriteLine("EjecutarSQL: " + rt + " " + string.Join(", ", (object[])pDataOUT) + " " + pStError);
                Console.WriteLine("BuscarFechaServidor: " + knmIpcon.BuscarFechaServidor());
            }
        }
    }
}
