/*
 * Exposes directory listing, renaming and deletion of files as a remotable object. Each operation
 * catches any exception and hands its message back through the out parameter instead of throwing;
 * the message is null on success.
 */
using System;

using RemotingInterface;

namespace RemotingLibrary
{
    public class RemotingFile : MarshalByRefObject, IRemotingFile
    {
        string[] IRemotingFile.GetFileNameList(string path, out string erroMessage)
        {
            try
            {
                erroMessage = null;

                // GetFiles lists only the files directly inside path, not those in subdirectories.
                // A missing or invalid path throws, which ends as a null return with the message
                // set.
                System.IO.FileInfo[] fi = new System.IO.DirectoryInfo(path).GetFiles();
                string[] strFiles = new string[fi.Length];
                for (int index = 0; index < fi.Length; index++)
                {
                    strFiles[index] = fi[index].FullName;
                }
                return strFiles;
            }
            catch (Exception exp)
            {
                erroMessage = exp.Message;
            }

            return null;
        }

        /// <summary>
        /// The new name comes first here, but File.Move takes the source then the destination, so
        /// the arguments are swapped on the call below.
        /// </summary>
        void IRemotingFile.ChangeFileName(string newFileName, string oriFileName, out string erroMessage)
        {
            try
            {
                erroMessage = null;

                System.IO.File.Move(oriFileName, newFileName);
            }
            catch (Exception exp)
            {
                erroMessage = exp.Message;
            }
        }

        void IRemotingFile.DeleteFile(string fileName, out string erroMessage)
        {
            try
            {
                erroMessage = null;

                System.IO.File.Delete(fileName);
            }
            catch (Exception exp)
            {
                erroMessage = exp.Message;
            }
        }
    }
}
