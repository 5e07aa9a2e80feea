using System;
using System.ServiceModel;

namespace Sattelite
{
    /// <summary>
    /// Сервис спутника на именованном канале: клиент передает через него аргументы запуска,
    /// просит перезапуск (в том числе после обновления) и запуск из резерва.
    /// Обработчики ждут минутами, поэтому вызовы не ставятся в очередь к потоку окна.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class NetNamedPipeServiceSattelite : INetNamedPipeServiceSattelite
    {
        public event ArgsQuery onArgs;
        public event RestartQuery onRestart;
        public event Action onFromReserv;

        public bool YouRun()
        {
            return true;
        }

        public void SendArgs(String args)
        {
            if (onArgs != null)
                onArgs(args);
        }

        public void RestartMe(bool afterUpdate)
        {
            if (onRestart != null)
                onRestart(afterUpdate);
        }

        public void FromReserv()
        {
            if (onFromReserv != null)
                onFromReserv();
        }
    }
}
