/*
 * Declares a delegate type that returns an object for a given sender, used by an event on
 * IMainWindow, plus interfaces exposing credentials, a terminal ID, a secret phone number and a
 * log sink.
 */
using System;

namespace windows
{
    public delegate object ObjectTransferHandler(object sender);
    public delegate void ShowMenuDelegate();

    /// <summary>
    /// Extends IUserPassword, so implementers also supply UserName and Password.
    /// </summary>
    public interface ITerminalData : IUserPassword
    {
        long Terminal_ID { get; }
    }

    public interface IUserPassword
    {
        string UserName { get; }
        string Password { get; }
    }

    public interface ILogWindow
    {
        void AddMessage_EventHandler(String line);
    }

    public interface ISecretMenuSettingsWindow : IUserPassword
    {
        string SecretPhoneNumber { get; }
    }

    public interface IMainWindow
    {
        event ObjectTransferHandler onObjectTransfer;
    }

}
