/*
 * Exposes a COM class that passes calls from COM clients, including the Midas.IAppServer provider
 * calls, to a session-bound WCF channel and reports most failures as COMException. Set_Appserver
 * must run first: it saves the server and service names and builds the channel that the other
 * methods reach through com. ProgramLogin keeps its input in g_data_in. After a
 * CommunicationException, the AS_ApplyUpdates, AS_GetRecords, AS_DataRequest, AS_GetProviderNames,
 * AS_GetParams, AS_RowRequest and EjecutarSQL methods call InicializaServer, which rebuilds the
 * channel and logs in again with the saved data, and then they repeat the call once. A
 * FaultException's message is passed on unchanged; other failures put the exception type name
 * before the message or before the inactivity text. Dispose closes the channel, or aborts it when
 * its state is Faulted.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
namespace KNmMaproBD
{
    /// <summary>
    /// With ComVisible and an AutoDual class interface, COM clients reach the public members of
    /// this class through a dual interface generated from them, and create the class by its ProgId.
    /// </summary>
    [ComVisible(true)]
    [Guid("305BE9BC-4B2E-48C1-9C0B-B4E2C0343BCA")]
    [ProgId("KNmMaproBD.KNmMapro")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmMapro : IKNmMapro, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. Until then, any call through it throws a
        /// NullReferenceException inside a method's try block, and the general catch turns that
        /// into a COMException.
        /// </summary>
        private ServiceReference.IKNmMaproWCF com;

        /// <summary>
        /// Inactivity text that follows the exception type name when a lost connection or timeout
        /// is reported. The AS_ methods and Generic join the two with no separator; the later
        /// methods put two spaces between them.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer; g_data_out and
        /// g_Txterror receive the results of that replay.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Server and service names from the last Set_Appserver call, kept so that InicializaServer
        /// can rebuild the channel.
        /// </summary>
        private String g_servidor;
        private String g_servicio;

        #region IAppServer Members

        /// <summary>
        /// Reconnects and logs in again with the saved names and login data, so that a caller can
        /// retry its request on a fresh session.
        /// </summary>
        private void InicializaServer()
        {
            //Llamar a Login de nuevo
            Set_Appserver(g_servidor, g_servicio);
            // Only a return code of 1 is treated as a failed login. When the login call itself
            // hits a communication error or timeout, ProgramLogin returns 0, so no exception is
            // raised here and the caller goes on to its single retry.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Sends a change delta to the named provider and returns the server's reply. After a
        /// CommunicationException it logs in again and sends the same delta once more. Anything
        /// that second call throws propagates as is, not as a COMException.
        /// </summary>
        public object AS_ApplyUpdates(String ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            Object d;

            try
            {
                d = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is returned as DBNull.Value, which COM interop marshals as a null
                // variant that the client can test for.
                if (d == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return d;
                }
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                d = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (d == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return d;
                }
            }
            catch (TimeoutException e)
            {
                // Not retried: the server may already have applied the delta.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Fetches records from the named provider. Params arrives as a COM variant and is turned
        /// into the object[] that the WCF contract needs: DBNull becomes "" and is then wrapped as
        /// {""}, an existing array is sent unchanged, and any other value is wrapped, so 5 becomes
        /// {5}. Whatever the server writes back into the array is not copied to the caller.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }

            object[] Parametros;

            if (Params is object[] && Params != DBNull.Value)
            {
                Parametros = (object[])Params;
            }
            else
            {
                Parametros = new object[1];
                Parametros[0] = Params;
            }

            object a;

            try
            {
                a = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                // Params is reset to an empty string after every successful call, so the caller
                // never gets parameter values back.
                Params = "";
                return a;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                a = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return a;
            }
            catch (TimeoutException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                // This read is retried after a timeout too, unlike the calls that change data. A
                // failure in the second attempt propagates without being wrapped.
                a = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return a;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Sends Data to the named provider as an object[]. DBNull becomes the one-element array
        /// {""}. Any other value must already be an array: the cast runs before the try block, so
        /// an InvalidCastException reaches the caller unwrapped.
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            Object[] Parametros;

            if (Data is DBNull)
            {
                Parametros = new Object[1];
                Parametros[0] = "";
            }
            else
            {
                Parametros = (Object[])Data;
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (TimeoutException e)
            {
                // Unlike AS_GetRecords, a timeout here is not retried. It is reported with the
                // inactivity text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Asks the server for its provider names. A lost connection leads to a new login and one
        /// more request.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Gets the parameters of the named provider. OwnerData travels by ref both ways, and the
        /// call is retried once after a new login if the connection is lost.
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Passes Row and RequestType to the named provider unchanged and returns its reply. It
        /// logs in again and retries once after a lost connection, like AS_GetParams.
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Runs a command on the named provider. Unlike the other AS_ calls, a
        /// CommunicationException triggers no new login or retry; it is reported with its own
        /// message.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Saves the server and service names for later logins and builds the channel that every
        /// other method uses. Calling it again switches later calls to the new endpoint.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_servidor = valueA;
            g_servicio = valueB;
            if (com != null)
            {
                // The channel being replaced may have failed, so it is aborted, not closed.
                ((ICommunicationObject)com).Abort();
            }
            // The channel comes from the Channel property of the ServiceWrapper built for these
            // names, and it replaces com.
            com = new ServiceWrapper<ServiceReference.IKNmMaproWCF>(valueA, valueB).Channel;
        }

        /// <summary>
        /// Logs in with p_data_in, which must be an object[]. The input is saved before the cast so
        /// that InicializaServer can replay it. The server's return code is returned unchanged. A
        /// communication error or timeout raises no exception: the method returns 0, sets
        /// p_data_out to the integer 0 and puts the exception text in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                Object[] Parametros = (Object[])p_data_in;
                Object[] MisDatos;
                Int32 a = com.ProgramLogin(Parametros, out MisDatos, out p_txtError);
                p_data_out = MisDatos;
                return a;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// Forwards a generic request. DBNull input becomes {""} as in AS_DataRequest, and any
        /// other input is cast before the try block. There is no new login here: a lost connection
        /// and a timeout both come back as a COMException with the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] misDatos;

            if (pDataIN is DBNull)
            {
                misDatos = new Object[1];
                misDatos[0] = "";
            }
            else
            {
                misDatos = (Object[])pDataIN;
            }
            try
            {
                Object[] MisDatos;
                int a = com.Generic(misDatos, out MisDatos);
                pDataOUT = MisDatos;
                return a;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the server's current date and time. All failures become a COMException, with two
        /// spaces between the type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends a program code to the server and expects no reply. Errors are reported the same
        /// way as in BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Looks up program paths. pArrPrograma must be an object[]; the cast runs inside the try
        /// block, so a wrong type comes back as a COMException that starts with
        /// InvalidCastException. The server's array is returned in pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                Object[] ArrPrograma = (Object[])pArrPrograma;
                Object[] MisDatos;
                com.BuscarPathProgramaArreglo(ArrPrograma, pStParams, pStTipUsua, pStCodUsua, out MisDatos);
                pDataOUT = MisDatos;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Sends pDataIN as an object[] and returns the server's integer result unchanged. There is
        /// no new login or retry on a lost connection.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                Object[] misDatos = (Object[])pDataIN;
                return com.GenerarRMT(misDatos);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends pDataIN as an object[] and expects no reply. Failures are wrapped the same way as
        /// in GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] misDatos = (Object[])pDataIN;
                com.AsignaEmpresa(misDatos);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Runs SQL on the server. pDataIN must be an object[]; the server's result array comes
        /// back in pDataOUT, its error text in pStError, and its integer result is returned
        /// unchanged.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            Object[] pDataOUTn;
            int resultado;
            
            try
            {
                Object[] misDatos = (Object[])pDataIN;                
                resultado = com.EjecutarSQL(misDatos, out pDataOUTn, out pStError);
                pDataOUT = pDataOUTn;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                //Invocar a Login de nuevo y volver a executar metodo
                InicializaServer();

                // The input is cast again here because the variable from the first cast exists
                // only inside the try block. The retry runs after the new login, and anything it
                // throws propagates unwrapped.
                Object[] misDatos = (Object[])pDataIN;                
                int i = com.EjecutarSQL(misDatos, out pDataOUTn, out pStError);
                pDataOUT = pDataOUTn;
                return i;
            }
            catch (TimeoutException e)
            {
                // Not retried: the server may already have run the statement.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Does nothing when Set_Appserver never ran. WCF does not let a Faulted channel be closed
        /// normally, so such a channel is aborted and any other channel is closed.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((ICommunicationObject)com).Close();
                }
            }
        }
    }

}
