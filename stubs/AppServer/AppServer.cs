// Stand-in for the app server, which is a host program of its own and is not rebuilt here. It
// serves the contract IKNmMaproWCF and answers from what it receives, so a caller sees what
// crossed the wire. Start: mono AppServer.exe HOST:PORT SERVICE
// Mono gives synchronous operations no known types, so an answer typed object is a text.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmMaproBD.ServiceReference;
namespace AppServer
{
    // Mono hands on the message of a plain FaultException only with the exception details.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : IKNmMaproWCF
    {
        private string usuario;

        public static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(Servicio));
            host.AddServiceEndpoint(typeof(IKNmMaproWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + args[0] + "/" + args[1]);
            host.Open();
            Console.WriteLine("Escuchando en net.tcp://" + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        // Lo recibido como texto: cadenas entre comillas y arreglos entre corchetes.
        private static string Texto(object valor)
        {
            if (valor is object[])
            {
                return "[" + string.Join(", ", ((object[])valor).Select(Texto)) + "]";
            }
            return valor == null ? "null" : valor is string ? "\"" + valor + "\"" : valor.ToString();
        }

        // Toda operación salvo ProgramLogin exige una sesión con login.
        private void Servir(string operacion, object argumento)
        {
            Console.WriteLine(operacion + " " + usuario + " " + Texto(argumento));
            if (usuario == null)
            {
                throw new FaultException("Sesion sin login: " + operacion);
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Console.WriteLine("ProgramLogin " + usuario);
            pDataOUT = null;
            if (string.IsNullOrEmpty(usuario))
            {
                pStError = "Usuario vacio";
                return 1;
            }
            this.usuario = usuario;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Servir("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Servir("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Servir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Servir("BuscarPathProgramaArreglo", pStParams);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua, usuario }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Servir("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Servir("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Servir("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN.Concat(new object[] { usuario }).ToArray();
            pStError = "";
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Servir("AS_ApplyUpdates", Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Servir("AS_GetRecords", ProviderName);
            RecsOut = Params.Length;
            return Texto(new object[] { ProviderName, CommandText, Params, OwnerData, usuario });
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Servir("AS_DataRequest", ProviderName);
            return Texto(new object[] { ProviderName, Data, usuario });
        }

        public object AS_GetProviderNames()
        {
            Servir("AS_GetProviderNames", null);
            return usuario;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Servir("AS_GetParams", ProviderName);
            return Texto(new object[] { ProviderName, OwnerData, usuario });
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Servir("AS_RowRequest", ProviderName);
            return Texto(new object[] { ProviderName, Row, RequestType, OwnerData, usuario });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Servir("AS_Execute", CommandText);
        }
    }
}
