using System;
using System.Text;
using System.IO;



namespace LETSApp
{
    class Log
    {

        /// <summary>
        /// デバッグログ追加
        /// </summary>
        /// <param name="value">文字列</param>
        public static void Debug(string value)
        {
#if DEBUG
            //デバッグログ
            StreamWriter sw = null;
            try
            {
                string logFilePath = Util.getPath(Const.App.DebugLog);
                sw = new StreamWriter(System.IO.Path.Combine(logFilePath, "LETS-App.txt"), true, Encoding.GetEncoding("SHIFT_JIS"));

                //ファイル末尾にデバッグ文字列出力
                System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(1);
                string logmethodname = sf.GetMethod().Name;
                string logclassname = sf.GetMethod().ReflectedType.FullName;
                DateTime now = DateTime.Now;
                string strNow = now.ToString("yyyy/MM/dd-HH:mm:ss");
                sw.WriteLine("debug," + strNow + ",<" + logclassname + "-" + logmethodname + ">,<" + value + ">");
            }
            finally
            {
                //閉じる
                if (sw != null) sw.Close();
            }
#endif
        }

        /// <summary>
        /// Releaseログ追加
        /// </summary>
        /// <param name="value">文字列</param>
        public static void Release(string value)
        {
            //Releaseログ
            StreamWriter sw = null;
            try
            {
                string logFilePath = Util.getPath(Const.App.ReleaseLog);
                sw = new StreamWriter(System.IO.Path.Combine(logFilePath, "LETS-App.txt"), true, Encoding.GetEncoding("SHIFT_JIS"));

                //ファイル末尾にデバッグ文字列出力
                System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(1);
                string logmethodname = sf.GetMethod().Name;
                string logclassname = sf.GetMethod().ReflectedType.FullName;
                DateTime now = DateTime.Now;
                string strNow = now.ToString("yyyy/MM/dd-HH:mm:ss");
                sw.WriteLine("release," + strNow + ",<" + logclassname + "-" + logmethodname + ">,<" + value + ">");
            }
            finally
            {
                //閉じる
                if (sw != null) sw.Close();
            }
        }

        /// <summary>
        /// エラーログ追加
        /// </summary>
        /// <param name="value">文字列</param>
        public static void ErrorLog(string value)
        {
            //エラーログ
            StreamWriter sw = null;
            try
            {
                string logFilePath = string.Empty;
                if (System.IO.Directory.Exists(Util.getPath(Const.App.ErrorLog)))
                {
                    logFilePath = Util.getPath(Const.App.ErrorLog);
                }
                sw = new StreamWriter(System.IO.Path.Combine(logFilePath, "LETS-App.txt"), true, Encoding.GetEncoding("SHIFT_JIS"));

                //ファイル末尾にデバッグ文字列出力
                System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(1);
                string logmethodname = sf.GetMethod().Name;
                string logclassname = sf.GetMethod().ReflectedType.FullName;
                DateTime now = DateTime.Now;
                string strNow = now.ToString("yyyy/MM/dd-HH:mm:ss");
                sw.WriteLine("error," + strNow + ",<" + logclassname + "-" + logmethodname + ">,<" + value + ">");
            }
            finally
            {
                //閉じる
                if (sw != null) sw.Close();
            }
        }
    }
}
