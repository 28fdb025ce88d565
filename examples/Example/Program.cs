// What a COM client does with KNmMaproBD.KNmMapro. Run: mono Example.exe HOST:PORT SERVICE USER
using System;
using KNmMaproBD;
namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            KNmMapro mapro = new KNmMapro();
            // The first argument is HOST:PORT and the second the service name; the tests also call
            // this before ProgramLogin.
            mapro.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            Console.WriteLine("ProgramLogin: " + mapro.ProgramLogin(new object[] { args[2] }, out datos, out error) + " " + error);
            Console.WriteLine("BuscarFechaServidor: " + mapro.BuscarFechaServidor());
            Console.WriteLine("EjecutarSQL: " + mapro.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error) + " " + string.Join(", ", (object[])datos));
            int registros;
            // The tests show that DBNull here crosses as [""] and comes back in parametros as "".
            object parametros = DBNull.Value;
            object propietario = null;
            object registrosLeidos = mapro.AS_GetRecords("Empleados", -1, out registros, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref propietario);
            Console.WriteLine("AS_GetRecords: " + registros + " " + registrosLeidos);
            // After Dispose, the tests expect further calls to fail with ObjectDisposedException
            // in the message.
            mapro.Dispose();
        }
    }
}
