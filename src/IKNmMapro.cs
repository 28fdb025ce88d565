/*
 * Declares the COM-visible contract for the remote program service. COM clients use it to choose
 * the server and service, log in, and call the generic, date, path, company and SQL operations,
 * passing data as object arrays.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
namespace KNmMaproBD
{
    [ComVisible(true)]
    [Guid("77F3A050-25A3-4D3B-BE98-00A7E54C3BBA")]
    public interface IKNmMapro
    {
        
        void Set_Appserver(String valueA, String valueB);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
