using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using KNmMaproBD;
using Xunit;

namespace KNmMaproBD.Tests
{
    /// <summary>
    /// The stand-in app server as its own process on a free loopback port, and clients of it.
    /// </summary>
    public sealed class ServidorDePrueba : IDisposable
    {
        public const string Servicio = "KNmMaproWCF";
        public readonly string Direccion;
        private readonly List<string> lineas = new List<string>();
        private Process proceso;

        public ServidorDePrueba()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Direccion = "127.0.0.1:" + ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            Iniciar();
        }

        /// <summary>A client as a COM client leaves it: Set_Appserver, then ProgramLogin.</summary>
        public KNmMapro Conectar()
        {
            KNmMapro mapro = new KNmMapro();
            mapro.Set_Appserver(Direccion, Servicio);
            object datos;
            string error;
            Assert.Equal(0, mapro.ProgramLogin(new object[] { "pedro" }, out datos, out error));
            return mapro;
        }

        /// <summary>Waits for a line of the stand-in, which prints one for each call it serves.</summary>
        public void Esperar(string linea)
        {
            for (int i = 0; i < 300 && !Imprimio(linea); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(Imprimio(linea), "The stand-in did not print: " + linea);
        }

        /// <summary>Ends the process and starts another on the same port: every session drops.</summary>
        public void Reiniciar()
        {
            Dispose();
            Iniciar();
        }

        public void Dispose()
        {
            proceso.Kill();
            proceso.WaitForExit();
        }

        private bool Imprimio(string linea)
        {
            lock (lineas)
            {
                return lineas.Contains(linea);
            }
        }

        private void Iniciar()
        {
            lock (lineas)
            {
                lineas.Clear();
            }
            ProcessStartInfo inicio = new ProcessStartInfo("mono", "AppServer.exe " + Direccion + " " + Servicio);
            inicio.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            inicio.UseShellExecute = false;
            inicio.RedirectStandardOutput = true;
            proceso = Process.Start(inicio);
            proceso.OutputDataReceived += (origen, salida) =>
            {
                lock (lineas)
                {
                    lineas.Add(salida.Data);
                }
            };
            proceso.BeginOutputReadLine();
            Esperar("Escuchando en net.tcp://" + Direccion + "/" + Servicio);
        }
    }
}
