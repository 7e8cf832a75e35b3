/*
 * Exposes a remote WCF service to COM clients through a COM-creatable class that implements both
 * Midas.IAppServer and IKNmIpcon and forwards each call to a session channel held in com.
 * Set_Appserver must run first to build that channel, then ProgramLogin, which records the login
 * input that reconnection replays. Incoming COM values are reshaped into object arrays for the
 * contract, and service faults and other errors are rethrown as COMException. AS_ApplyUpdates,
 * AS_GetRecords and EjecutarSQL rebuild the session and retry once after a communication error or
 * timeout. AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest retry only after a
 * communication error.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;           // para archivos
using System.ServiceModel;
using System.ServiceModel.Description;
using KactusDiscovery;

namespace KNmIpconBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7D793388-0C6E-4542-AA9E-FE527558CB75")]
    [ProgId("KNmIpconBD.KNmIpcon")]
    public class KNmIpcon : IKNmIpcon, Midas.IAppServer, IDisposable
    {
        /// Midas.IAppServer es el IFACE para AppServer
        //--------------------------------------------------
        private KNmIpconBD.ServiceReference.IKNmIpconWCF com;

        #region appserver
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException carries an error raised by the service itself, so only its message is
            // passed on. Its catch comes before CommunicationException because FaultException
            // derives from it.
            try
            {
                var rt = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller receives a null
                // variant instead of an empty one.
                return rt == null ? DBNull.Value : rt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                // On a communication failure, InicializaServer opens a new channel and replays the
                // stored login, and the call is then repeated once. An exception from this second
                // call is not handled by the sibling catch clauses and reaches the caller
                // unwrapped.
                InicializaServer();
                var rt = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return rt == null ? DBNull.Value : rt;
            }
            catch (TimeoutException )
            {
                // Timeouts get the same single reconnect and retry.
                InicializaServer();
                var rt = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return rt == null ? DBNull.Value : rt;
            }
            catch (Exception ex)
            {
                // Any other error is reported as its full type name followed directly by its
                // message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // COM callers may pass nulls, so CommandText becomes an empty string and a DBNull
            // Params becomes "" before packing.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] param;
            // The contract needs object[], so any non-array value is wrapped in a one-element
            // array. For example, DBNull becomes "" above and then { "" }, and a single string "x"
            // becomes { "x" }, while an existing object[] is passed unchanged.
            if (!(Params is object[]) || (Params is DBNull))
            {
                param = new object[1];
                param[0] = Params;
            }
            else param = (object[])Params;
            try
            {
                var rt = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                // Params is reset to an empty string after the call, so whatever the service
                // writes back into param never reaches the caller.
                Params = "";
                return rt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                InicializaServer();
                var rt = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return rt;
            }
            catch (TimeoutException )
            {
                InicializaServer();
                var rt = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return rt;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] param;
            // Non-DBNull Data must already be an object[]; any other type throws
            // InvalidCastException here, before the try, so it is not wrapped in a COMException.
            // DBNull becomes { "" }.
            if (!(Data is DBNull)) param = (object[])Data;
            else
            {
                param = new object[1];
                param[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (TimeoutException ex)
            {
                // A timeout is reported as the type name followed by the inactivity text in
                // Message rather than the exception's own message, and it is not retried.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                // Timeouts are reported and not retried, as in AS_DataRequest.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the other IAppServer calls, a communication error here is not retried; it becomes
        /// a COMException carrying the exception's message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        #region atributos
        // atributos
        private object     g_data_in;
        /// <summary>
        /// g_data_out and g_Txterror only receive the output of the login replayed by
        /// InicializaServer, while g_data_in holds the input of the last ProgramLogin call.
        /// </summary>
        private object     g_data_out;
        private string     g_Txterror;
        /// <summary>
        /// Inactivity text shown to the COM caller in place of the exception's own message for
        /// timeouts and, in several methods, for communication errors.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
#endregion
        #region metodos publicos
        /// <summary>
        /// Public and parameterless so COM can create the object through its ProgId.
        /// </summary>
        public KNmIpcon()
        {
        }
        /// <summary>
        /// The contract requires a session, so a new channel starts a new session that has not
        /// logged in, and the last login input is sent again. A ProgramLogin result of 1 is treated
        /// as failure and its error text is thrown. A login that hits a communication error or
        /// timeout returns 0 instead, so it does not stop the retry that follows.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // The previous channel is aborted rather than closed: Abort does not wait for the
            // server and does not throw on a faulted channel, which matters when this runs during
            // reconnection.
            if (com != null) ((IClientChannel)com).Abort();
            // Only the Channel of the wrapper is kept; the cast to IClientChannel elsewhere relies
            // on it being a WCF client channel.
            com = new ServiceWrapper<KNmIpconBD.ServiceReference.IKNmIpconWCF>(pStServidor, pStPuerto).Channel;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so InicializaServer can replay
                // it even if this login fails.
                g_data_in = p_data_in;
                // Input that is not an object[] throws InvalidCastException, which the last catch
                // turns into a COMException.
                object[] pIn = (object[])p_data_in;
                object[] pOut;
                int rt = com.ProgramLogin(pIn, out pOut, out  p_txtError);
                p_data_out = pOut;
                return rt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Connection failures and timeouts are returned instead of thrown: result 0,
                // output 0, and the exception text in p_txtError. A 0 result alone therefore does
                // not show that the service was reached.
                p_data_out = 0;
                p_txtError = ex.Message; 
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Other errors are thrown with the message only, without the type name used
                // elsewhere.
                throw new COMException(ex.Message);
            }
        }
        #region Genericos

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pIn;
            // DBNull is sent as { "" }. Any other non-array value fails at the cast below, which
            // sits outside the try and so is not wrapped in a COMException.
            if (pDataIN is DBNull)
            {
                pIn = new object[1];
                pIn[0] = "";
            }
            else pIn = (object[])pDataIN;
            try
            {
                object[] pOut;
                int rt = com.Generic(pIn, out pOut);
                pDataOUT = pOut;
                return rt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Generic does not reconnect: communication errors and timeouts both surface as
                // the type name plus the inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName+ex.Message);
            }
        }

        #endregion
        #region Genericos AS400

        /// <summary>
        /// This method and the calls below it, except EjecutarSQL, do not reconnect. Their messages
        /// separate the type name from the text with two spaces.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object  pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument becomes a COMException
                // carrying its type name.
                object[] pIn = (object[])pArrPrograma;
                object[] pOut;
                com.BuscarPathProgramaArreglo(pIn, pStParams, pStTipUsua, pStCodUsua,out pOut);
                pDataOUT = pOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pIn = (object[])pDataIN;
                return com.GenerarRMT(pIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pIn = (object[])pDataIN;
                com.AsignaEmpresa(pIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pIn = (object[])pDataIN;
                object[] pOut;
                int rt = com.EjecutarSQL(pIn, out pOut, out pStError);
                pDataOUT = pOut;
                return rt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException )
            {
                // Communication errors and timeouts rebuild the session and repeat the whole cast
                // and call once, so pDataOUT and pStError come from the repeated call.
                InicializaServer();
                object[] pIn = (object[])pDataIN;
                object[] pOut;
                int rt = com.EjecutarSQL(pIn, out pOut, out pStError);
                pDataOUT = pOut;
                return rt;
            }
            catch (TimeoutException )
            {
                InicializaServer();
                object[] pIn = (object[])pDataIN;
                object[] pOut;
                int rt = com.EjecutarSQL(pIn, out pOut, out pStError);
                pDataOUT = pOut;
                return rt;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same shape as EjecutarSQL but with no reconnect: every failure becomes a COMException.
        /// </summary>
        public int procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pIn = (object[])pDataIn;
                object[] pOut;
                int rt = com.procesar(pIn, out pOut, out pStError);
                pDataOut = pOut;
                return rt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pIn = (object[])pDataIn;
                object[] pOut;
                int rt = com.progreso(pIn, out pOut, out pStError);
                pDataOut = pOut;
                return rt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion
        #region Dispose

        /// <summary>
        /// Close ends the session with the service but throws on a faulted channel, so a faulted
        /// channel is aborted instead.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
        #endregion



    }
}
