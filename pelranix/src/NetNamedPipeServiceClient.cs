using System;
using System.ServiceModel;
using Sattelite;

namespace pelranix
{
    /// <summary>
    /// Ответы спутнику: каждый вызов спутника передаётся подписчику программы (статусы, можно ли
    /// перезагружать, жива ли программа, освободить ресурсы). Без подписчика - безопасный ответ.
    /// </summary>
    /// <remarks>Контракты канала (INetNamedPipeServiceClient, INetNamedPipeServiceSattelite) - общий файл спутника Sattelite\src\NetNamedPipeContracts.cs.</remarks>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class NetNamedPipeServiceClient : INetNamedPipeServiceClient
    {
        public event Func<long[]> onGetState;
        public event Func<bool> onMayBeReeboot;
        public event Func<bool> onRun;
        public event Action onDisposeResource;

        public long[] GetStates()
        {
            Func<long[]> h = onGetState;
            return h != null ? h() : new long[0];
        }

        public bool MayBeReebot()
        {
            Func<bool> h = onMayBeReeboot;
            return h != null && h();
        }

        public bool YouLive()
        {
            Func<bool> h = onRun;
            return h != null && h();
        }

        public void DisposeResource()
        {
            Action h = onDisposeResource;
            if (h != null) h();
        }
    }
}
