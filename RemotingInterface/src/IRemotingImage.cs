/*
 * Empty interface; the tests use it as a type the server never registered.
 */
using System;

namespace RemotingInterface
{
    public interface IRemotingImage
    {
    }
}
