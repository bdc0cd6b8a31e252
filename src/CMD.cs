/*
 * Runs an external program whose path is looked up in appSettings under the given command name,
 * passes it the argument string, and returns everything it writes to standard output. Standard
 * output is read asynchronously while the method waits for the program to exit. The wait is either
 * unlimited or lasts the given milliseconds, after which the process is killed.
 */
using System;
using System.Diagnostics;
using System.Configuration;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// 执行CMD工具类
    /// </summary>
    public static class CMD
    {
        /// <summary>
        /// 执行CMD命令
        /// </summary>
        /// <param name="command">命令,如："cmd"</param>
        /// <param name="paramss">命令带的参数，如："findstr /n /c:\"WARNING\"" </param>
        /// <param name="milliseconds">毫秒，如果为0则等待无限时间，默认为0</param>
        /// <returns>进程输出内容，进程无输出则返回空字符串</returns>
        public static string Run(string command, string paramss, int milliseconds = 0)
        {
            // The command argument is a configuration key, not a program path, and a missing or
            // blank entry stops the call before any process is created.
            string configCommand = ConfigurationManager.AppSettings[command];
            string returnedString = "";
            if (string.IsNullOrWhiteSpace(configCommand))
            {
                throw new Exception("please insert the " + command + " command in the AppSetting of the config");
            }

            Process p = new Process();
            ProcessStartInfo s = new ProcessStartInfo();
            s.FileName = configCommand;
            s.Arguments = paramss;
            
            // Shell execution must be off for standard output to be redirected.
            s.UseShellExecute = false;
           //启动程序的输入
            s.RedirectStandardInput = false;  
          
            s.RedirectStandardOutput = true;  
            
            s.CreateNoWindow = true;


           

            p.StartInfo = s;
            try
            {
                if (p.Start())
                {
                    // Reading starts before the wait, so a program that fills the output pipe is
                    // not left blocked with nobody draining it.
                    var outputTask = p.StandardOutput.ReadToEndAsync();
                    if (milliseconds == 0)
                    {
                        p.WaitForExit();
                    }
                    else
                    {
                        // After a timeout the process is ended, so stdout closes and the Result
                        // call returns what it wrote until then.
                        if (!p.WaitForExit(milliseconds))
                        {
                            p.Kill();
                        }
                    }
                    //获取进程的输出  
                    returnedString = outputTask.Result;
                }
            }
            finally
            {
                if (p != null)
                {
                    p.Close();
                }
            }

            return returnedString;
        }
    }
}
