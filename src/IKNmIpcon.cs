/*
 * Declares the COM-visible contract that KNmIpcon implements: one call to choose the server and
 * port, a login, and pass-through operations whose object parameters carry COM variant arrays to a
 * remote service.
 */
using System;
using System.Runtime.InteropServices;  // para ProgIDAttribute
using System.IO;           // para archivos

using System.Security;
using System.Diagnostics;    // para EventLog

using System.Threading;  // para ManualResetEvent

using System.ServiceModel;
using System.ServiceModel.Description;
namespace KNmIpconBD
{
    [ComVisible(true)]
    [Guid("6CD51BC6-B5EE-418F-87B1-E4F7E0BCBF8E")]
    public interface IKNmIpcon
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel that every other
        /// call uses.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        #region KNmIpconBD
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int procesar(object pDataIn, out object pDataOut, out string pStError);
        int progreso(object pDataIn, out object pDataOut, out string pStError);
        #endregion
    }
}
