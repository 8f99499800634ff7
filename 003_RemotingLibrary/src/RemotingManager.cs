/*
 * Reads the RemotingServerUrl app setting once, in the static constructor; if it is empty,
 * remoting is set up from a config file and the URL stays null, otherwise the URL becomes a format
 * string. GetManager then returns a local instance for a null URL or a remote proxy at the
 * formatted URL. The interface members throw when called locally.
 */
using System;
using System.Configuration;
using System.Runtime.Remoting;
using System.Threading;
using RemotingInterface;
namespace RemotingLibrary
{
	/// <summary>
	/// 类RemotingManager用于运行截取Url
	/// 
	/// <appSettings>
	///     <add key="RemotingServerUrl" value="tcp://localhost:8000/"/>
	///   </appSettings>
	/// 
	/// 或者 Web.Config    <remoting>
    ///		<application>
    ///			<channels>
    ///				<channel ref="http" port="8080" />
    ///				<channel ref="tcp" port="8081" />
    ///			</channels>
    ///		</application>
    ///	</remoting>
	/// 
	/// </summary>
	public class RemotingManager:MarshalByRefObject,IRemotingManager
	{
		private static readonly string serverManagerUrl;
		static RemotingManager()
		{
			serverManagerUrl=null;
			string url=ConfigurationManager.AppSettings["RemotingServerUrl"];
			//如果为空配置文件，就需要独立url
			if(String.IsNullOrEmpty(url))
			{
				// Each successful Configure returns; a failure falls through to the next path, and
				// the last one is uncaught, so its exception escapes the static constructor.
				try
				{
					RemotingConfiguration.Configure(AppDomain.CurrentDomain.BaseDirectory+"\\web.config",false);
					return;
				}
				catch{}
				try
				{
					RemotingConfiguration.Configure(AppDomain.CurrentDomain.FriendlyName+".config",false);
					return;
				}
				catch{}
				RemotingConfiguration.Configure(Thread.GetDomain().BaseDirectory+AppDomain.CurrentDomain.FriendlyName+".config",false);
			}
			else
			{
				//简单辨别一下就可以了。
				url=url.Replace('\\','/');
				if(url.EndsWith("/"))
				{
					url+="{0}";
				}
				else
				{
					url+="/{0}";
				}
				serverManagerUrl=url;
			}
		}

		public static IRemotingManager GetManager()
		{
			//如果为空，代表运行在本地
			if(serverManagerUrl==null)
			{
				return new RemotingManager();
			}
			else
			{
				IRemotingManager manager=(RemotingManager)Activator.GetObject(typeof(RemotingManager),String.Format(serverManagerUrl,typeof(RemotingManager).Name));
				string error;
				manager.InitServerUrl(serverManagerUrl,out error);
				return manager;
			}
		}

		//以下方法由服务器接口定义在本地缺不用实现
		T IRemotingManager.GetObject<T>(out string erroMessage) 
		{
			throw new NotImplementedException("只可通过远程获取!");
		}
		void IRemotingManager.InitServerUrl(string formatUrl,out string erroMessage) 
		{
			throw new NotImplementedException("只可通过远程获取!");
		}
	}
}
