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

            // errorInfo is overwritten here, so any error from GetObject is lost; only the error
            // reported by this call decides which branch prints.
            string[] filesList = remotingFile.GetFileNameList("d:/Test", out errorInfo);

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

            // Waits for Enter so the console window stays open.
            Console.ReadLine();
        }
    }
}
