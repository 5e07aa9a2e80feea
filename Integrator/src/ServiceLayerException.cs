using System;

namespace Integrator
{
    /// <summary>
    /// Исключение, которое выбрасывается слоем сервисов при общениии с flexgate. 
    /// </summary>
    public class ServiceLayerException: Exception 
    {
        /// <summary>
        /// Base type for service-layer errors; SoapException derives from it, so catching this type
        /// also catches SOAP failures.
        /// </summary>
        public ServiceLayerException(string message) : base(message)
        {
        }
    }

    public class SoapException : ServiceLayerException
    {
        public SoapException(string message) : base(message)
        {
        }
    }
}
