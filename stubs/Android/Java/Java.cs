// Stand-in for the Java.* classes of Mono.Android the waiter app calls (java.lang, java.io, java.net, java.util),
// not Oracle's, Google's or Microsoft's code. Files and sockets are the machine's own.
using System;
using System.IO;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public virtual void Dispose() { }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class Thread : Object
    {
        public interface IUncaughtExceptionHandler { }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(string pathname) { path = pathname; }
        public File(File parent, string child) { path = System.IO.Path.Combine(parent.path, child); }

        public string Path => path;
        /// <summary>
        /// GetFullPath also removes "." and ".." segments; Java's getAbsolutePath keeps them, and
        /// only getCanonicalPath removes them.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public string Name => System.IO.Path.GetFileName(path);
        public bool Exists() => System.IO.File.Exists(path) || Directory.Exists(path);

        public bool Delete()
        {
            if (System.IO.File.Exists(path)) { System.IO.File.Delete(path); return true; }
            if (Directory.Exists(path) && Directory.GetFileSystemEntries(path).Length == 0) { Directory.Delete(path); return true; }
            return false;
        }

        public override string ToString() => path;
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream stream;
        public FileOutputStream(string name) { stream = new FileStream(name, FileMode.Create, FileAccess.Write); }
        public void Write(byte[] b) => stream.Write(b, 0, b.Length);
        public void Close() => stream.Dispose();
        public override void Dispose() => stream.Dispose();
    }
}

namespace Java.Net
{
    using Sockets = System.Net.Sockets;

    public class SocketAddress : Java.Lang.Object { }

    public class InetSocketAddress : SocketAddress
    {
        public InetSocketAddress(string hostname, int port) { HostName = hostname; Port = port; }
        public string HostName { get; }
        public int Port { get; }
    }

    public class SocketException : Java.IO.IOException
    {
        public SocketException(string message) : base(message) { }
    }

    public class SocketTimeoutException : Java.IO.IOException
    {
        public SocketTimeoutException(string message) : base(message) { }
    }

    public class ConnectException : SocketException
    {
        public ConnectException(string message) : base(message) { }
    }

    /// <summary>A TCP client socket on the machine's network.</summary>
    public class Socket : Java.Lang.Object
    {
        readonly System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient();
        static int connecting;

        /// <summary>Connects in flight: Device.WaitIdle waits for them.</summary>
        internal static int Connecting => System.Threading.Volatile.Read(ref connecting);

        public void Connect(SocketAddress endpoint, int timeout)
        {
            System.Threading.Interlocked.Increment(ref connecting);
            try { Connect((InetSocketAddress)endpoint, timeout); }
            finally { System.Threading.Interlocked.Decrement(ref connecting); }
        }

        /// <summary>Blocks this thread only, as Java's connect: a non-blocking connect and the system's poll. Waiting on
        /// ConnectAsync would need a free thread-pool thread to finish it, and under load time out with the server up.</summary>
        void Connect(InetSocketAddress ep, int timeout)
        {
            Sockets.Socket s = client.Client;
            try
            {
                s.Blocking = false;
                try { s.Connect(ep.HostName, ep.Port); }
                catch (Sockets.SocketException e) when (e.SocketErrorCode == Sockets.SocketError.WouldBlock || e.SocketErrorCode == Sockets.SocketError.InProgress) { }
                // A negative timeout waits without limit here, as zero does, while Java's connect
                // throws IllegalArgumentException for a negative timeout.
                if (!s.Poll(timeout <= 0 ? -1 : timeout * 1000, Sockets.SelectMode.SelectWrite)) { client.Dispose(); throw new SocketTimeoutException("connect timed out"); }
                var error = (Sockets.SocketError)(int)s.GetSocketOption(Sockets.SocketOptionLevel.Socket, Sockets.SocketOptionName.Error);
                if (error != Sockets.SocketError.Success) throw new Sockets.SocketException((int)error);
                s.Blocking = true;
            }
            catch (Sockets.SocketException e) { throw new ConnectException(e.Message); }
        }

        public void Close() => client.Dispose();
        public override void Dispose() => client.Dispose();
    }
}

namespace Java.Util
{
    public class UUID : Java.Lang.Object
    {
        readonly Guid value;
        UUID(Guid g) { value = g; }
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        public override string ToString() => value.ToString("D");
    }
}
