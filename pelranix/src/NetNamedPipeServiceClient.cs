using System;
using System.ServiceModel;

namespace pelranix
{
    /// <summary>Контракт программы киоска для спутника (Sattelite) по именованному каналу net.pipe://localhost/ClientService</summary>
    [ServiceContract]
    public interface INetNamedPipeServiceClient
    {
        [OperationContract]
        long[] GetStates();
        [OperationContract]
        bool MayBeReebot();
        [OperationContract]
        bool YouLive();
        [OperationContract(IsOneWay = true)]
        void DisposeResource();
    }

    /// <summary>Контракт спутника (Sattelite) для программы киоска</summary>
    [ServiceContract]
    public interface INetNamedPipeServiceSattelite
    {
        [OperationContract]
        bool YouRun();
        [OperationContract(IsOneWay = true)]
        void SendArgs(String args);
        [OperationContract(IsOneWay = true)]
        void RestartMe(bool afterUpdate);
        [OperationContract(IsOneWay = true)]
        void FromReserv();
    }

    /// <summary>
    /// Ответы спутнику: каждый вызов спутника передаётся подписчику программы (статусы, можно ли
    /// перезагружать, жива ли программа, освободить ресурсы). Без подписчика - безопасный ответ.
    /// </summary>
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
