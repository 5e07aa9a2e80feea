/*
 * Converts between WCF Message objects and typed instances of T for a given action, using
 * TypedMessageConverter in both directions.
 */
namespace ClientServer
{
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;

    public static class MessageFactory<T>
    {
        public static T GetObjectFromMessage(string action, Message message)
        {
            // A new converter is built on every call. T must be a message contract type that the
            // converter accepts.
            TypedMessageConverter converter = TypedMessageConverter.Create(typeof(T), action);
            return (T)converter.FromMessage(message);
        }

        public static Message SetMessageFromObject(string action, T instance, MessageVersion messageVersion)
        {
            TypedMessageConverter converter = TypedMessageConverter.Create(typeof(T), action);
            return converter.ToMessage(instance, messageVersion);
        }
    }
}
