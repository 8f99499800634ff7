/*
 * File operations called on the server: list a folder, rename and delete, each reporting failure
 * through its out message.
 */
using System;

namespace RemotingInterface
{
    public interface IRemotingFile
    {
        string[] GetFileNameList(string path, out string erroMessage);

        void ChangeFileName(string newFileName, string oriFileName, out string erroMessage);

        void DeleteFile(string fileName, out string erroMessage);
    }
}
