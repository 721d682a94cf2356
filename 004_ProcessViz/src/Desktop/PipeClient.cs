/*
 * Sends a file path to a companion process over a local named pipe and reads the reply as a
 * process id. Send writes the path asynchronously, AsyncSend finishes that write on a callback,
 * and Send then reads the reply in small chunks; any failure is logged and leaves the id empty.
 */
using NLog;
using System;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace ProcessViz.Desktop
{
    public static class PipeClient
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        public static void Send(string path, string PipeName, int TimeOut, out string processID, bool ProcessCreated = false)
        {
            processID = string.Empty;
            NamedPipeClientStream client = null;
            string data = string.Empty;
            StringBuilder array = new StringBuilder();
            try
            {
                client = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                // TimeOut is in milliseconds; if no server accepts in time this throws the
                // TimeoutException handled below.
                client.Connect(TimeOut);
                client.ReadMode = PipeTransmissionMode.Message;
                byte[] bytes = Encoding.UTF8.GetBytes(path);
                client.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(AsyncSend), client);
                // Blocks the calling thread for five seconds, whatever TimeOut is, before reading
                // the reply.
                Thread.Sleep(5000);
                byte[] array1 = new byte[5];
                do
                {
                    client.Read(array1, 0, array1.Length);
                    data = Encoding.UTF8.GetString(array1);
                    array.Append(data);
                    // A fresh zeroed buffer keeps bytes of the previous chunk out of a short final
                    // chunk, whose unused zeros decode to '\0' and are trimmed afterwards. For the
                    // reply "12345678" the chunks are "12345" and "678\0\0", giving "12345678".
                    array1 = new byte[array1.Length];
                }
                while (!client.IsMessageComplete);
                processID = array.ToString().Trim(new char[] { '\0' });
            }
            catch (TimeoutException ex)
            {
                log.Error(string.Format("PipeClient::Pipe exited due to time out exception --> {0}", ex.Message));
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Exception caught in PipeClient::Send --> {0}", ex.Message));
            }
            finally
            {
                if (client != null)
                    client.Close();
            }
        }

        public static void AsyncSend(IAsyncResult iar)
        {
            try
            {
                NamedPipeClientStream pipeStream = (NamedPipeClientStream)iar.AsyncState;
                // Completes the write started in Send and throws here if it failed.
                pipeStream.EndWrite(iar);
                pipeStream.Flush();

            }
            catch (Exception ex)
            {
                // Catch the IOException that is raised if the pipe is broken or disconnected.
                log.Error("Exception caught in PipeClient::AsyncSend " + ex.Message);
            }
        }
    }
}
