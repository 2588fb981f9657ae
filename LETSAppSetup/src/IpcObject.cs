/*
 * Remoting object whose send call runs whatever handler is assigned to _sendEvent and which never
 * gets a lease.
 */
using System;

namespace LETSApp
{
    public class IpcObject : MarshalByRefObject
    {
        public const string CON_IPC_KEY = "ipc://LETSApp/processKill";
        public const string CON_IPC_MSGKEY = "processKill";

        public delegate void CallEventHandler();
        public CallEventHandler _sendEvent;

        /// <summary>
        /// 送信
        /// </summary>
        public void send()
        {
            if (_sendEvent != null)
            {
                _sendEvent();
            }

        }

        /// <summary>
        /// リモートオブジェクトの寿命を制御するライセンスをリースするためのもの
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease means no lifetime limit, so remoting never disconnects this object
            // while the process runs.
            return null; //ずっと存在させる
        }
    }
}
