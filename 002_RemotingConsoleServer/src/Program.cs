/*
 * Registers RemotingFile as the service behind IRemotingFile through RemotingManager, then keeps
 * the console host running until input arrives.
 */
using System;

namespace RemotingConsoleServer {
    class Program {
        static void Main(string[] args) {
            Console.WriteLine("正在开启分布式服务 ...");
            RemotingLibrary.RemotingManager.RegistService<RemotingInterface.IRemotingFile, RemotingLibrary.RemotingFile>();
            Console.WriteLine("分布式服务已启动 ...");
			// ReadLine blocks until a line is entered, so Main and the process stay alive while
			// the service is registered.
			Console.ReadLine();
        }
    }
}
