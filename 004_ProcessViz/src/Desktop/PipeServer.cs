/*
 * Named-pipe server through which another process can hand this desktop instance a file name.
 * Listen creates one message-mode server stream and starts an asynchronous wait for a client. The
 * callback reads one whole message, raises PipeMessage with the decoded text, replies with this
 * process's ID and then closes the stream. Each Listen call therefore serves a single client, and
 * _IsPipeListening drops back to false once that exchange ends.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Diagnostics;
using System.Text;
using NLog;

namespace ProcessViz.Desktop
{
    public class PipeServer
    {
        private readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Upper limit on concurrent server streams that share one pipe name; it is passed to the
        /// NamedPipeServerStream constructor.
        /// </summary>
        private const int MAX_SERVER_INSTANCES = 12;
        public bool _IsPipeListening { get; set;}
        public string _IsPipeName { get; set; }

        private event DelegateMessage _PipeMessage;
        public event DelegateMessage PipeMessage
        {
            add { _PipeMessage += value; }
            remove { _PipeMessage -= value; }
        }

        /// <summary>
        /// True while at least one handler is subscribed to PipeMessage.
        /// </summary>
        public bool HandlingEvents
        {
            get { return _PipeMessage != null; }
        }

        public void Listen(string PipeName)
        {
            try
            {
                _IsPipeName = PipeName;

                // Message mode lets the read loop use IsMessageComplete to find where the client's
                // write ends.
                NamedPipeServerStream serverPipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, PipeServer.MAX_SERVER_INSTANCES, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
                serverPipe.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), serverPipe);

                _IsPipeListening = true;
            }
            catch (Exception ex)
            {
                log.Error("PipeServer() :: Error occurred in pipe server" + ex.Message);
            }
        }

        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            NamedPipeServerStream serverPipe = null;
            bool containsAsterisk = false;

            try
            {
                // Get the pipe
                serverPipe = (NamedPipeServerStream)iar.AsyncState;
                serverPipe.EndWaitForConnection(iar);

                // Read pipe
                byte[] fileNameInASCIIArray = new byte[500];
                MemoryStream messageStream = new MemoryStream();
                // Reads in 500-byte chunks until the message is complete, so a 1200-byte message
                // arrives in three reads of 500, 500 and 200 bytes; a zero-byte read ends the loop
                // early.
                do
                {
                    int bytesRead = serverPipe.Read(fileNameInASCIIArray, 0, 500);
                    if (bytesRead == 0)
                    {
                        break;
                    }
                    messageStream.Write(fileNameInASCIIArray, 0, bytesRead);
                } while (!serverPipe.IsMessageComplete);
                log.Info("PipeServer() :: Listening to pipe!!");

                // Get file name from pipe
                byte[] messageBytes = messageStream.ToArray();
                // Trailing NUL characters are removed, so a client that pads its buffer with zeros
                // still yields just the file name.
                string fileNameFromClient = Encoding.UTF8.GetString(messageBytes, 0, messageBytes.Length).TrimEnd('\0');
                log.Info("PipeServer() :: String data captured in pipe server is " + fileNameFromClient);
                string maintitle = System.Diagnostics.Process.GetCurrentProcess().MainWindowTitle;
                if (!string.IsNullOrEmpty(maintitle))
                {
                    // When the main window title contains an asterisk or ".dvp", the name is not
                    // passed on and the reply below is an empty string instead of a process ID.
                    containsAsterisk = maintitle.Contains("*") || maintitle.Contains(".dvp");
                }

                if (!containsAsterisk && !string.IsNullOrEmpty(fileNameFromClient))
                {
                    if (_PipeMessage != null)
                    {
                        _PipeMessage(fileNameFromClient);
                    }
                    else
                    {
                        log.Info("PipeServer() :: Pipemessage is null");
                    }
                }

                // Write back pipe for multiple Desktop support
                string currentProcessId = !containsAsterisk ? Process.GetCurrentProcess().Id.ToString() : string.Empty;
                byte[] replyWriteArray = Encoding.UTF8.GetBytes(currentProcessId);
                serverPipe.Write(replyWriteArray, 0, replyWriteArray.Length);
                serverPipe.WaitForPipeDrain();
            }
            catch (Exception ex)
            {
                log.Error("PipeServer() :: Error occurred while waiting for connection call back in pipe server" + ex.Message);
            }
            finally
            {
                // Runs after success or failure, so the stream is released and the listening flag
                // is reset even when reading or writing throws.
                if (serverPipe != null)
                {
                    serverPipe.Disconnect();
                    serverPipe.Close();
                    serverPipe.Dispose();
                    _IsPipeListening = false;
                    log.Debug("Pipe connection closed");
                }
            }
        }
    }
}
