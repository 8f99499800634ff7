using System;

using RemotingInterface;

namespace RemotingLibrary
{
    public partial class RemotingImage : MarshalByRefObject, IRemotingImage
    {
    }
}
