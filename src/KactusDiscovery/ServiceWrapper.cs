using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal con sesión hacia el servicio del servidor de aplicaciones (host:puerto):
    /// net.tcp://servidor/servicio.
    /// </summary>
    public class ServiceWrapper<T> : RealProxy, IRemotingTypeInfo
    {
        // El contrato exige sesión; Mono no tiene la seguridad de transporte de Windows.
        private readonly NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
        private readonly T canal;

        public T Channel { get; private set; }

        public ServiceWrapper(String servidor, String servicio) : base(typeof(T))
        {
            canal = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + servidor + "/" + servicio)).CreateChannel();
            Channel = (T)GetTransparentProxy();
        }

        /// <summary>
        /// WCF informa de una sesión caída con CommunicationException, que es lo que KNmMapro
        /// espera para iniciar sesión de nuevo. Mono la informa con un IOException, o con un
        /// TimeoutException antes de que pase el tiempo de la operación: esos se entregan como
        /// CommunicationException.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage llamada = (IMethodCallMessage)msg;
            object[] argumentos = llamada.Args;
            DateTime inicio = DateTime.UtcNow;
            try
            {
                object resultado = llamada.MethodBase.Invoke(canal, argumentos);
                return new ReturnMessage(resultado, argumentos, argumentos.Length, llamada.LogicalCallContext, llamada);
            }
            catch (TargetInvocationException e)
            {
                Exception error = e.InnerException;
                if (error is IOException || (error is TimeoutException && DateTime.UtcNow - inicio < binding.SendTimeout))
                {
                    error = new CommunicationException(error.Message, error);
                }
                return new ReturnMessage(error, llamada);
            }
        }

        public string TypeName { get; set; }

        // Deja convertir el canal a IClientChannel, como hace KNmMapro.Dispose.
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInstanceOfType(canal);
        }
    }
}
