// Stand-in for the application server, which cannot be had here. It serves IKNmIpconWCF at
// net.tcp://localhost:PORT/IKNmIpconWCF, one instance per session, and answers each call with
// what it received, together with the session's user, company and program.
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmIpconBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmIpconWCF
    {
        private string usuario;
        private string empresa;
        private string programa;

        static void Main(string[] args)
        {
            Abrir(args[0]);
            Console.WriteLine("AppServer escuchando en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string puerto)
        {
            var host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmIpconWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/IKNmIpconWCF");
            host.Open();
            return host;
        }

        private static string Texto(object valor)
        {
            if (valor == null) return "null";
            if (valor is string) return "\"" + valor + "\"";
            if (valor is object[]) return "[" + string.Join(",", ((object[])valor).Select(Texto)) + "]";
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        private string Eco(params object[] recibido)
        {
            if (usuario == null)
                throw new FaultException("La sesion no ha ingresado: llame primero a ProgramLogin");
            return (usuario + "@" + empresa + "#" + programa + " " + string.Join(" ", recibido.Select(Texto))).TrimEnd();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = Eco(ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Eco(ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Eco(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Eco();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            OwnerData = Eco(OwnerData);
            return Eco(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            OwnerData = Eco(OwnerData);
            return Eco(ProviderName, Row, RequestType);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Eco(CommandText, Params);
            OwnerData = Eco(ProviderName, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuarioIN = Convert.ToString(pDataIN[0]);
            if (usuarioIN == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario vacio: ingreso rechazado";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario, pDataIN.Length };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Eco(pDataIN) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Eco();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Eco();
            programa = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Eco(pArrPrograma, pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Eco();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Eco();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Responder(pDataIN, out pDataOUT, out pStError);
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Responder(pDataIn, out pDataOut, out pStError);
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Responder(pDataIn, out pDataOut, out pStError);
        }

        private int Responder(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Eco(pDataIN) };
            pStError = Eco();
            return pDataIN.Length;
        }
    }
}
