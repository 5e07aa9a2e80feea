using System;
using System.ServiceModel;

namespace Sattelite
{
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
    [ServiceContract]
    public interface INetNamedPipeServiceSattelite
    {
        [OperationContract]
        bool YouRun();
        [OperationContract(IsOneWay = true)]
        void SendArgs(String args);
        [OperationContract(IsOneWay = true)]
        void RestartMe(bool afterUpdate);
        [OperationContract(IsOneWay=true)]
        void FromReserv();
    }
}
