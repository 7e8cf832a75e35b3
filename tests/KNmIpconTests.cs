/*
 * Runs each test against an echo application server opened on a free loopback port, with a
 * KNmIpcon pointed at it. The server answers with the session's user, company and program followed
 * by the values it received, so exact expected strings show what KNmIpcon sent and how it
 * converted arguments and results. Most tests log in first, since the server faults any call
 * before ProgramLogin. Connection loss is simulated by aborting the host and reopening it on the
 * same port. This exercises KNmIpcon's reconnect-and-replay path and its inactivity error.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmIpconBD.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own server, port and
    /// client, and Dispose tears that server down.
    /// </summary>
    public class KNmIpconTests : IDisposable
    {
        private const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Field initializers run before the constructor body, so the port is known when the
        /// constructor opens the host on it.
        /// </summary>
        private readonly string puerto = PuertoLibre();
        private ServiceHost host;
        private readonly KNmIpcon knmIpcon = new KNmIpcon();

        public KNmIpconTests()
        {
            host = AppServer.AppServer.Abrir(puerto);
            knmIpcon.Set_Appserver("localhost", puerto);
        }

        public void Dispose()
        {
            host.Abort();
        }

        private static string PuertoLibre()
        {
            // Port 0 makes the system pick a free port. The listener is stopped at once so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string puerto = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            return puerto;
        }

        /// <summary>
        /// Sends the user and a fixed password; the echo server answers {user, 2}, 2 being the
        /// length of this array.
        /// </summary>
        private int Login(string usuario, out object pDataOUT, out string pStError)
        {
            return knmIpcon.ProgramLogin(new object[] { usuario, "clave" }, out pDataOUT, out pStError);
        }

        private void Login()
        {
            object pDataOUT;
            string pStError;
            Assert.Equal(0, Login("ana", out pDataOUT, out pStError));
        }

        /// <summary>
        /// Matches EjecutarSQL, procesar and progreso, so one helper can check all three.
        /// </summary>
        private delegate int Llamada(object pDataIn, out object pDataOut, out string pStError);

        private void Responde(Llamada llamada)
        {
            Login();
            object pDataOUT;
            string pStError;
            // Trace: the array has 2 elements, so the code is 2. The server spreads the array into
            // its echo, and company and program are still unset, giving "ana@# \"SELECT ?\" 7".
            // pStError echoes nothing, and the trailing space is trimmed to "ana@#".
            Assert.Equal(2, llamada(new object[] { "SELECT ?", 7 }, out pDataOUT, out pStError));
            Assert.Equal(new object[] { "ana@# \"SELECT ?\" 7" }, pDataOUT);
            Assert.Equal("ana@#", pStError);
        }

        /// <summary>
        /// Aborting drops the server-side session and its login, while the client keeps its old
        /// channel; reopening on the same port lets a reconnect succeed.
        /// </summary>
        private void CortarConexion()
        {
            host.Abort();
            host = AppServer.AppServer.Abrir(puerto);
        }

        #region miembros

        [Fact]
        public void Set_Appserver_opens_a_new_session_whose_fault_arrives_as_COMException_with_its_text()
        {
            Login();
            string otroPuerto = PuertoLibre();
            ServiceHost otroHost = AppServer.AppServer.Abrir(otroPuerto);
            // Pointing at another server opens a session that has not logged in, so the next call
            // faults on the server and must surface as a COMException carrying the fault text.
            knmIpcon.Set_Appserver("localhost", otroPuerto);
            Exception ex = Record.Exception(() => knmIpcon.AS_GetProviderNames());
            otroHost.Abort();
            Assert.IsType<COMException>(ex);
            Assert.Equal("La sesion no ha ingresado: llame primero a ProgramLogin", ex.Message);
        }

        [Fact]
        public void ProgramLogin_returns_the_answer_or_the_refusal()
        {
            object pDataOUT;
            string pStError;
            Assert.Equal(0, Login("ana", out pDataOUT, out pStError));
            Assert.Equal(new object[] { "ana", 2 }, pDataOUT);
            // An empty user is the server's refusal case: code 1 plus a reason in pStError.
            Assert.Equal(1, Login("", out pDataOUT, out pStError));
            Assert.Equal("Usuario vacio: ingreso rechazado", pStError);
        }

        [Fact]
        public void AS_GetProviderNames_returns_the_answer()
        {
            Login();
            Assert.Equal("ana@#", knmIpcon.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetRecords_sends_an_array_and_resets_Params()
        {
            Login();
            int recsOut;
            object pParams = new object[] { 1, "b" };
            object ownerData = "o";
            object rt = knmIpcon.AS_GetRecords("clientes", 10, out recsOut, 0, "SELECT", ref pParams, ref ownerData);
            // The echo lists ProviderName, Count, Options, CommandText, the Params array and
            // OwnerData; recsOut is 2 because the server sets it to the Params length.
            Assert.Equal("ana@# \"clientes\" 10 0 \"SELECT\" [1,\"b\"] \"o\"", rt);
            Assert.Equal(2, recsOut);
            // The server leaves Params as it was, so the empty string comes from KNmIpcon itself.
            Assert.Equal("", pParams);
        }

        [Fact]
        public void AS_GetParams_returns_the_answer_and_OwnerData()
        {
            Login();
            object ownerData = "o";
            Assert.Equal("ana@# \"clientes\"", knmIpcon.AS_GetParams("clientes", ref ownerData));
            // The server replaces OwnerData with an echo of its old value "o".
            Assert.Equal("ana@# \"o\"", ownerData);
        }

        [Fact]
        public void AS_RowRequest_sends_the_row()
        {
            Login();
            object ownerData = "o";
            Assert.Equal("ana@# \"clientes\" \"fila\" 2", knmIpcon.AS_RowRequest("clientes", "fila", 2, ref ownerData));
            Assert.Equal("ana@# \"o\"", ownerData);
        }

        [Fact]
        public void AS_DataRequest_sends_an_array_unchanged()
        {
            Login();
            Assert.Equal("ana@# \"clientes\" [1,\"b\"]", knmIpcon.AS_DataRequest("clientes", new object[] { 1, "b" }));
        }

        [Fact]
        public void AS_ApplyUpdates_sends_the_delta_and_turns_null_into_DBNull()
        {
            Login();
            int errorCount;
            object ownerData = "o";
            // The server returns null and its OwnerData echo of the arguments; KNmIpcon hands the
            // null back as DBNull.Value.
            Assert.Equal(DBNull.Value, knmIpcon.AS_ApplyUpdates("clientes", "delta", 5, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Equal("ana@# \"clientes\" \"delta\" 5", ownerData);
        }

        [Fact]
        public void AS_Execute_returns_the_ref_values()
        {
            Login();
            object pParams = 7;
            object ownerData = "o";
            knmIpcon.AS_Execute("clientes", "BORRAR", ref pParams, ref ownerData);
            // AS_Execute returns nothing directly, so both results come back through the ref
            // arguments: Params becomes the echo of CommandText and the old Params.
            Assert.Equal("ana@# \"BORRAR\" 7", pParams);
            Assert.Equal("ana@# \"clientes\" \"o\"", ownerData);
        }

        [Fact]
        public void Generic_returns_the_out_array_and_code()
        {
            Login();
            object pDataOUT;
            Assert.Equal(2, knmIpcon.Generic(new object[] { "a", 1 }, out pDataOUT));
            Assert.Equal(new object[] { "ana@# \"a\" 1" }, pDataOUT);
        }

        [Fact]
        public void BuscarFechaServidor_returns_the_server_clock()
        {
            Login();
            // Server and test share one machine, so the server clock must fall within a minute of
            // the local one.
            Assert.InRange(knmIpcon.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_sends_the_program()
        {
            Login();
            knmIpcon.ActualizarSalidas("P01");
            // ActualizarSalidas stores the program code, which then shows after "#" in later
            // echoes.
            Assert.Equal("ana@#P01", knmIpcon.AS_GetProviderNames());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_sends_the_array_and_texts()
        {
            Login();
            object pDataOUT;
            knmIpcon.BuscarPathProgramaArreglo(new object[] { "P01" }, "x", "T", "U", out pDataOUT);
            Assert.Equal(new object[] { "ana@# [\"P01\"] \"x\" \"T\" \"U\"" }, pDataOUT);
        }

        [Fact]
        public void GenerarRMT_returns_the_code()
        {
            Login();
            Assert.Equal(3, knmIpcon.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AsignaEmpresa_holds_for_later_calls()
        {
            Login();
            knmIpcon.AsignaEmpresa(new object[] { "E1" });
            // The company is kept in the session and appears after "@".
            Assert.Equal("ana@E1#", knmIpcon.AS_GetProviderNames());
        }

        [Fact]
        public void EjecutarSQL_returns_out_array_code_and_text()
        {
            Responde(knmIpcon.EjecutarSQL);
        }

        [Fact]
        public void procesar_returns_out_array_code_and_text()
        {
            Responde(knmIpcon.procesar);
        }

        [Fact]
        public void progreso_returns_out_array_code_and_text()
        {
            Responde(knmIpcon.progreso);
        }

        [Fact]
        public void A_retrying_member_reconnects_and_replays_the_login()
        {
            Login();
            CortarConexion();
            object pDataOUT;
            string pStError;
            // EjecutarSQL reconnects after the cut; the echo starting with "ana" proves the login
            // was replayed, because a fresh session would fault instead. The code 1 is the input
            // array length.
            Assert.Equal(1, knmIpcon.EjecutarSQL(new object[] { "SELECT 1" }, out pDataOUT, out pStError));
            Assert.Equal(new object[] { "ana@# \"SELECT 1\"" }, pDataOUT);
        }

        [Fact]
        public void Dispose_closes_the_channel()
        {
            Login();
            knmIpcon.Dispose();
            // After Dispose the channel is closed, so any later call fails as a COMException.
            Assert.Throws<COMException>(() => knmIpcon.GenerarRMT(new object[] { 1 }));
        }

        #endregion
        #region conversiones y errores

        [Fact]
        public void AS_GetRecords_converts_Null_and_scalar_Params_and_null_CommandText()
        {
            Login();
            int recsOut;
            object pParams = DBNull.Value;
            object ownerData = "o";
            // DBNull Params arrive as [""] and a null CommandText as "".
            Assert.Equal("ana@# \"c\" 0 0 \"\" [\"\"] \"o\"", knmIpcon.AS_GetRecords("c", 0, out recsOut, 0, null, ref pParams, ref ownerData));
            pParams = 5;
            // A scalar Params value is wrapped in a one-element array.
            Assert.Equal("ana@# \"c\" 0 0 \"\" [5] \"o\"", knmIpcon.AS_GetRecords("c", 0, out recsOut, 0, null, ref pParams, ref ownerData));
        }

        [Fact]
        public void A_Null_input_is_sent_as_an_empty_string()
        {
            Login();
            object pDataOUT;
            // DBNull data becomes an array holding one empty string.
            Assert.Equal("ana@# \"c\" [\"\"]", knmIpcon.AS_DataRequest("c", DBNull.Value));
            Assert.Equal(1, knmIpcon.Generic(DBNull.Value, out pDataOUT));
            // Generic's server side spreads that array into its echo, giving the quoted empty
            // string; the code 1 is its length.
            Assert.Equal(new object[] { "ana@# \"\"" }, pDataOUT);
        }

        [Fact]
        public void A_lost_connection_on_a_member_that_does_not_retry_reports_inactivity()
        {
            Login();
            CortarConexion();
            object pDataOUT;
            string pStError;
            // Generic does not retry, so a dropped session reports the inactivity text.
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => knmIpcon.Generic(new object[] { 1 }, out pDataOUT)).Message);
            // A fresh Set_Appserver and login restore a working session before the second cut.
            knmIpcon.Set_Appserver("localhost", puerto);
            Login();
            CortarConexion();
            Assert.Equal(0, Login("ana", out pDataOUT, out pStError));
            // The server's own successful login sends an empty pStError, so this non-empty text
            // after the cut is added by KNmIpcon.
            Assert.NotEqual("", pStError);
        }

        #endregion
    }
}
