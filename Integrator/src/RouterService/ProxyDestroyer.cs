using System;
using System.ServiceModel;
using pelranix;

namespace RouterService
{
    /// <summary>
    /// Утилизатор прокси процессингового сервера: закрывает канал после каждого запроса,
    /// канал в состоянии ошибки (или не закрывшийся) обрывается.
    /// </summary>
    public class ProxyDestroyer
    {
        public void DestroyProxyObject(IRouterService proxy)
        {
            ICommunicationObject channel = proxy as ICommunicationObject;
            if (channel == null)
            {
                return;
            }
            try
            {
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
            catch (CommunicationException)
            {
                channel.Abort();
            }
            catch (TimeoutException)
            {
                channel.Abort();
            }
        }
    }
}
