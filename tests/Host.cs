using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using torneTec.PlatformObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DS1401.Tests
{
    /// <summary>
    /// The host's part in the tests: creates platforms on boards made from board.txt.
    /// </summary>
    internal static class Host
    {
        /// <summary>
        /// Creates a platform whose board has board.txt's values with these lines in place: "Key=value"
        /// sets a value, "Key" leaves it out.
        /// </summary>
        public static DS1401Platform Platform(params string[] boardLines)
        {
            string[] keys = boardLines.Select(line => line.Split('=')[0]).ToArray();
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "board.txt"))
                .Where(line => !keys.Contains(line.Split('=')[0])).Concat(boardLines.Where(line => line.Contains('='))));
            Environment.SetEnvironmentVariable("DS1401_BOARD_FILE", file);
            try
            {
                return new DS1401Platform();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DS1401_BOARD_FILE", null);
                File.Delete(file);
            }
        }

        public static DS1401Platform Connected(params string[] boardLines)
        {
            DS1401Platform platform = Platform(boardLines);
            platform.Connect();
            return platform;
        }

        /// <summary>
        /// Creates a connected platform running a real-time application; gives the application's path.
        /// </summary>
        public static DS1401Platform Running(out string application)
        {
            DS1401Platform platform = Connected();
            application = ApplicationFile();
            platform.LoadRealtimeApplication(application);
            return platform;
        }

        public static string ApplicationFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "engine_" + Guid.NewGuid().ToString("N") + ".rtp");
            File.WriteAllText(file, "application image");
            return file;
        }
    }

    /// <summary>
    /// A thread with a synchronization context that runs the calls sent to it, as a host's UI thread does.
    /// </summary>
    internal sealed class OwnerThread : SynchronizationContext, IDisposable
    {
        private readonly BlockingCollection<Action> m_calls = new BlockingCollection<Action>();

        private readonly Thread m_thread;

        public OwnerThread()
        {
            m_thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (Action call in m_calls.GetConsumingEnumerable())
                    call();
            });
            m_thread.Start();
        }

        public int ThreadId => m_thread.ManagedThreadId;

        public override void Send(SendOrPostCallback d, object state)
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                m_calls.Add(() => { d(state); done.Set(); });
                done.Wait();
            }
        }

        public T Run<T>(Func<T> call)
        {
            T result = default(T);
            Send(_ => result = call(), null);
            return result;
        }

        public void Dispose()
        {
            m_calls.CompleteAdding();
            m_thread.Join();
        }
    }
}
