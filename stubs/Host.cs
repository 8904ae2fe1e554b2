/*
 * Stand-ins for the host that loads the platform: its message handler (a shown message is written to
 * standard error), its experiment (the name the host sets) and its menu entries.
 */
using System;
using torneTec.Common.MessageHandler;
using torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.Common.MessageHandler
{
    public interface IContext : IDisposable
    {
        void Show();
    }
}

namespace torneTec.Common.MessageHandler.MessageWrapper
{
    public interface IMessageWrapper
    {
        IContext CreateLazyContext(object message);
    }

    /// <summary>
    /// Shows the messages of one platform on standard error.
    /// </summary>
    internal class ConsoleMessageWrapper : IMessageWrapper, IContext
    {
        private readonly string m_source;

        private object m_message;

        public ConsoleMessageWrapper(string source)
        {
            m_source = source;
        }

        public IContext CreateLazyContext(object message)
        {
            return new ConsoleMessageWrapper(m_source) { m_message = message };
        }

        public void Show()
        {
            Console.Error.WriteLine(m_source + ": " + m_message);
        }

        public void Dispose()
        {
        }
    }
}

namespace torneTec.PlatformBase.Messages
{
    /// <summary>
    /// A message whose text is the resource named like its class.
    /// </summary>
    public abstract class PlatformMessage
    {
        public override string ToString()
        {
            return RDVResources.ResourceManager.GetString(GetType().Name);
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_BOARD_NAME : PlatformMessage
    {
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_SERIAL_NUMBER : PlatformMessage
    {
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT : PlatformMessage
    {
    }
}

namespace torneTec.PlatformManagement.Foundation
{
    /// <summary>
    /// The host's experiment.
    /// </summary>
    public static class Experiment
    {
        public static string Name { get; set; } = "";
    }

    /// <summary>
    /// The host's menu entries that a platform runs; a disabled entry's state is <see cref="Disabled"/>.
    /// </summary>
    public enum PlatformMenuEntry
    {
        Disabled,
        Connect,
        Disconnect,
        StopRTP,
        StartOnlineCalibration,
        StopOnlineCalibration,
        StartMeasurement,
        StopMeasurement
    }
}
