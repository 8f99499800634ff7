/*
 * Fetches a remote object per interface type and initializes the server URL, reporting errors as
 * out messages.
 */
using System;

namespace RemotingInterface
{
    public interface IRemotingManager
    {
        T GetObject<T>(out string erroMessage) where T : class;

        void InitServerUrl(string formatUrl, out string erroMessage);
    }
}
