/*
 * Gets an IRemotingFile proxy from the RemotingManager singleton, asks it for the file names under
 * a fixed directory, and prints either those names or the error text. Both calls report failure
 * through the same out errorInfo.
 */
using System;
using RemotingLibrary;
using RemotingInterface;

namespace RemotingClient
{
    class Program
    {
        static void Main(string[] args)
        {
            string errorInfo;

            IRemotingFile remotingFile = RemotingManager.GetManager().GetObject<IRemotingFile>(out errorInfo);

            // Without a proxy, GetObject's error stays in errorInfo and decides which branch prints.
            string[] filesList = null == remotingFile ? null : remotingFile.GetFileNameList("d:/Test", out errorInfo);

            if (null == errorInfo)
            {
                Console.WriteLine("已获取文件列表:");

                foreach (string fileName in filesList)
                {
                    Console.WriteLine("\t" + fileName);
                }
            }
            else
            {
                Console.WriteLine(string.Format("Exception: {0}", errorInfo));
            }

            // Waits for Enter so the output stays visible.
            Console.ReadLine();
        }
    }
}
