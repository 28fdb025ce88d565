using System;
using Xunit;

namespace KNmMaproBD.Tests
{
    /// <summary>One test a job, through KNmMapro as a COM client calls it.</summary>
    public class KNmMaproTests : IClassFixture<ServidorDePrueba>
    {
        private readonly ServidorDePrueba servidor;
        private readonly KNmMapro mapro;

        public KNmMaproTests(ServidorDePrueba servidor)
        {
            this.servidor = servidor;
            // Conectar asserts that ProgramLogin returns 0, so a failed login fails the test
            // before its body runs.
            mapro = servidor.Conectar();
        }

        [Fact]
        public void ProgramLogin_devuelve_los_datos_o_1_con_el_error()
        {
            // A separate client is used here, because mapro has already logged in and the login
            // itself is what is under test.
            KNmMapro cliente = new KNmMapro();
            cliente.Set_Appserver(servidor.Direccion, ServidorDePrueba.Servicio);
            object datos;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", 7 }, out datos, out error));
            Assert.Equal(new object[] { "ana", 7 }, datos);
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario vacio", error);
        }

        [Fact]
        public void Generic_envia_los_datos_y_DBNull_como_una_cadena_vacia()
        {
            object salida;
            Assert.Equal(2, mapro.Generic(new object[] { "a", 1 }, out salida));
            Assert.Equal(new object[] { "a", 1 }, salida);
            Assert.Equal(1, mapro.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_el_reloj_del_servidor()
        {
            DateTime antes = DateTime.Now;
            Assert.InRange(mapro.BuscarFechaServidor(), antes, DateTime.Now);
        }

        [Fact]
        public void ActualizarSalidas_llega_al_servidor()
        {
            mapro.ActualizarSalidas("PRG01");
            servidor.Esperar("ActualizarSalidas pedro \"PRG01\"");
        }

        [Fact]
        public void BuscarPathProgramaArreglo_devuelve_la_respuesta()
        {
            object salida;
            mapro.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "p", "A", "U1", out salida);
            Assert.Equal(new object[] { "PRG01", "p", "A", "U1", "pedro" }, salida);
        }

        [Fact]
        public void GenerarRMT_devuelve_el_resultado()
        {
            Assert.Equal(2, mapro.GenerarRMT(new object[] { "RMT", 3 }));
        }

        [Fact]
        public void AsignaEmpresa_llega_al_servidor()
        {
            mapro.AsignaEmpresa(new object[] { "EMP1" });
            servidor.Esperar("AsignaEmpresa pedro [\"EMP1\"]");
        }

        [Fact]
        public void EjecutarSQL_devuelve_los_datos()
        {
            object salida;
            string error;
            Assert.Equal(1, mapro.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1", "pedro" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void Lecturas_Midas()
        {
            object propietario = "x";
            object parametros = DBNull.Value;
            int registros;
            Assert.Equal("pedro", mapro.AS_GetProviderNames());
            Assert.Equal("[\"Empleados\", \"x\", \"pedro\"]", mapro.AS_GetParams("Empleados", ref propietario));
            Assert.Equal("[\"Empleados\", \"\", [\"\"], \"x\", \"pedro\"]", mapro.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref propietario));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            Assert.Equal("[\"Empleados\", \"fila\", 2, \"x\", \"pedro\"]", mapro.AS_RowRequest("Empleados", "fila", 2, ref propietario));
            Assert.Equal("[\"Empleados\", [\"\"], \"pedro\"]", mapro.AS_DataRequest("Empleados", DBNull.Value));
        }

        [Fact]
        public void Escrituras_Midas()
        {
            object propietario = null;
            object parametros = "p";
            int errores;
            Assert.Equal(DBNull.Value, mapro.AS_ApplyUpdates("Empleados", "delta", 0, out errores, ref propietario));
            Assert.Equal(0, errores);
            servidor.Esperar("AS_ApplyUpdates pedro \"delta\"");
            mapro.AS_Execute("Empleados", "DELETE FROM X", ref parametros, ref propietario);
            servidor.Esperar("AS_Execute pedro \"DELETE FROM X\"");
        }

        [Fact]
        public void Dispose_cierra_la_sesion()
        {
            // mapro belongs to this test only, so disposing it leaves the shared server and other
            // tests untouched.
            mapro.Dispose();
            object salida;
            Exception error = Assert.ThrowsAny<Exception>(() => mapro.Generic(new object[] { "a" }, out salida));
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}
