using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmMaproBD.Tests
{
    /// <summary>Faults from the server, and what each call does when the session drops.</summary>
    public class SesionCaidaTests
    {
        /// <summary>
        /// The tests match this text with Contains, so the COMException message may hold more
        /// around it.
        /// </summary>
        private const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>Clients logged in before the stand-in is ended and started again.</summary>
        private static KNmMapro[] SesionesCaidas(ServidorDePrueba servidor, int clientes)
        {
            // There is one client per call under test: a call that retries leaves its client with
            // a fresh session, so that client could not show how a second call meets a dropped
            // one.
            KNmMapro[] m = new KNmMapro[clientes];
            for (int i = 0; i < clientes; i++)
            {
                m[i] = servidor.Conectar();
            }
            // The restart comes after every login, so each returned client holds a dropped
            // session. The port is the same, so the clients' address stays valid.
            servidor.Reiniciar();
            return m;
        }

        [Fact]
        public void Un_fallo_del_servidor_llega_como_COMException_con_su_mensaje()
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            {
                KNmMapro mapro = new KNmMapro();
                mapro.Set_Appserver(servidor.Direccion, ServidorDePrueba.Servicio);
                object salida;
                string error;
                object propietario = null;
                int errores;
                // The message equals the fault text exactly, as Servir builds it.
                Assert.Equal("Sesion sin login: Generic", Assert.Throws<COMException>(() => mapro.Generic(new object[] { "a" }, out salida)).Message);
                Assert.Equal("Sesion sin login: BuscarFechaServidor", Assert.Throws<COMException>(() => mapro.BuscarFechaServidor()).Message);
                // A retrying call must not log in again on a fault.
                Assert.Equal("Sesion sin login: AS_ApplyUpdates", Assert.Throws<COMException>(() => mapro.AS_ApplyUpdates("E", "d", 0, out errores, ref propietario)).Message);
                // EjecutarSQL retries on a dropped session, yet a fault still reaches the caller
                // unchanged.
                Assert.Equal("Sesion sin login: EjecutarSQL", Assert.Throws<COMException>(() => mapro.EjecutarSQL(new object[] { "S" }, out salida, out error)).Message);
            }
        }

        [Fact]
        public void Las_llamadas_que_reintentan_inician_sesion_de_nuevo()
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            {
                // Seven clients cover the seven calls below, one dropped session each.
                KNmMapro[] m = SesionesCaidas(servidor, 7);
                object propietario = null;
                object parametros = DBNull.Value;
                object salida;
                string error;
                int n;
                Assert.Equal(DBNull.Value, m[0].AS_ApplyUpdates("E", "d", 0, out n, ref propietario));
                // Trace: "" CommandText arrives as "", null OwnerData prints as null, DBNull
                // Params as [""]. "pedro" shows that the repeated login used the name given in
                // Conectar.
                Assert.Equal("[\"E\", \"\", [\"\"], null, \"pedro\"]", m[1].AS_GetRecords("E", -1, out n, 0, "", ref parametros, ref propietario));
                Assert.Equal("[\"E\", [\"\"], \"pedro\"]", m[2].AS_DataRequest("E", DBNull.Value));
                Assert.Equal("pedro", m[3].AS_GetProviderNames());
                Assert.Equal("[\"E\", null, \"pedro\"]", m[4].AS_GetParams("E", ref propietario));
                Assert.Equal("[\"E\", \"f\", 1, null, \"pedro\"]", m[5].AS_RowRequest("E", "f", 1, ref propietario));
                Assert.Equal(1, m[6].EjecutarSQL(new object[] { "S" }, out salida, out error));
                Assert.Equal(new object[] { "S", "pedro" }, salida);
            }
        }

        [Fact]
        public void Las_llamadas_que_no_reintentan_lanzan_COMException()
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            {
                // Eight clients cover the eight calls below.
                KNmMapro[] m = SesionesCaidas(servidor, 8);
                object salida;
                object propietario = null;
                object parametros = "";
                string error;
                Assert.Contains(Inactividad, Assert.Throws<COMException>(() => m[0].Generic(new object[] { "a" }, out salida)).Message);
                // On the same dead channel, a call that retries still logs in again.
                Assert.Equal("pedro", m[0].AS_GetProviderNames());
                Assert.Contains(Inactividad, Assert.Throws<COMException>(() => m[1].BuscarFechaServidor()).Message);
                Assert.Contains(Inactividad, Assert.Throws<COMException>(() => m[2].ActualizarSalidas("P")).Message);
                Assert.Contains(Inactividad, Assert.Throws<COMException>(() => m[3].BuscarPathProgramaArreglo(new object[] { "P" }, "", "", "", out salida)).Message);
                Assert.Contains(Inactividad, Assert.Throws<COMException>(() => m[4].GenerarRMT(new object[] { "R" })).Message);
                Assert.Contains(Inactividad, Assert.Throws<COMException>(() => m[5].AsignaEmpresa(new object[] { "E" })).Message);
                // Only the COMException type is checked here; the message is not.
                Assert.Throws<COMException>(() => m[6].AS_Execute("E", "S", ref parametros, ref propietario));
                // A login on a dropped session still returns 0, but here salida comes back as 0
                // rather than the input array, and error is not empty.
                Assert.Equal(0, m[7].ProgramLogin(new object[] { "pedro" }, out salida, out error));
                Assert.Equal(0, salida);
                Assert.NotEmpty(error);
            }
        }
    }
}
