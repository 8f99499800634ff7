/*
 * Maps interface types to factories that build an implementing object either in the current
 * process or as a proxy for a server URL. Factories live in a static table keyed by the
 * interface's simple name, so interfaces with the same name in different namespaces share one
 * entry. A caller may call InitServerUrl once and then GetObject. While no URL is set, objects are
 * created locally. The static constructor also loads remoting settings from a config file named
 * after the application domain.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;

using RemotingInterface;

namespace RemotingLibrary
{
    public class RemotingManager : MarshalByRefObject, IRemotingManager
    {
        /// <summary>
        /// Shared by all manager instances and filled by RegistService; each value is a Constructor
        /// of the implementing type.
        /// </summary>
        private static Hashtable constructors;

        /// <remarks>
        /// 這裏是服務器端的 URL.<br />
        /// null 證明分布式類型在當前進程中創建對象.
        /// </remarks>
        private string serverUrl = null;

        /// <summary>
        /// 是否需要初始化一次 serverUrl 變量, 證明是否需要繼續設置 serverUrl 變量.
        /// </summary>
        private bool serverUrlInit = true;

        static RemotingManager()
        {
            RemotingManager.constructors = new Hashtable();

            // Runs before the class is first used, so any remoting settings in the config file
            // apply before any object is handed out.
            RemotingConfiguration.Configure(AppDomain.CurrentDomain.FriendlyName + ".config", false);
        }

        public static void RegistService<I, T>() where I : class
                                                 where T : MarshalByRefObject, I, new()
        {
            string key = typeof(I).Name;
            // A second registration under the same interface name is ignored, so the first
            // implementation stays in effect.
            if (!RemotingManager.constructors.ContainsKey(key))
                RemotingManager.constructors.Add(key, new Constructor<T>());
        }

        public static void UnRegistService<I>() where I : class
        {
            string key = typeof(I).Name;
            if (RemotingManager.constructors.ContainsKey(key))
                RemotingManager.constructors.Remove(key);
        }

        T IRemotingManager.GetObject<T>(out string erroMessage)
        {
            try
            {
                erroMessage = null;

                // A missing key makes the Hashtable indexer return null, which the check below
                // reports as a message rather than an exception.
                IConstructor constructor = RemotingManager.constructors[typeof(T).Name] as IConstructor;
                if (constructor == null)
                {
                    erroMessage = string.Format("服务端未注册的接口类型 {0}", typeof(T).Name);

                    return default(T);
                }

                if (this.serverUrl == null)
                    return constructor.GetObject() as T;

                return constructor.GetObjectByUrl(this.serverUrl) as T;
            }
            catch (Exception exp)
            {
                erroMessage = exp.Message;
            }

            return default(T);
        }

        void IRemotingManager.InitServerUrl(string formatUrl, out string erroMessage)
        {
            // The URL can be set only once per manager; later calls keep the first value and
            // report a message. Passing null keeps local creation.
            if (this.serverUrlInit)
            {
                this.serverUrl = formatUrl;
                this.serverUrlInit = false;
                erroMessage = null;
            }
            else
                erroMessage = "服务器地址已经初始化.";
        }

        #region interior class

        private class Constructor<T> : IConstructor where T : class, new()
        {
            /// <summary>
            /// 創建接口指定類型的對象, 在客戶端進程中創建.
            /// </summary>
            object IConstructor.GetObject()
            {
                return new T();
            }

            /// <summary>
            /// 創建接口指定類型的對象, 在服務器端進程中創建
            /// 並返回接受此類型對象的一個實例, 即客戶端<br />
            /// 的代理實例, 它們的通訊由 .Net Remoting 技術<br />
            /// 模塊來提供, 做到透明化處理.
            /// </summary>
            object IConstructor.GetObjectByUrl(string formatServerUrl)
            {
                if (string.IsNullOrEmpty(formatServerUrl))
                    throw new ArgumentNullException("formatServerUrl", "无法创建指定分布式类型, 远程服务器地址为空.");

                // The URL is a format string whose {0} becomes the implementing type's name; for
                // example "x/{0}" with T named RemotingFile gives "x/RemotingFile".
                return Activator.GetObject(typeof(T), string.Format(formatServerUrl, typeof(T).Name));
            }
        }

        private interface IConstructor
        {
            object GetObject();

            object GetObjectByUrl(string formatServerUrl);
        }

        #endregion
    }
}
