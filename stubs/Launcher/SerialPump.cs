// Linux+Mono glue, not part of the product: Mono never raises SerialPort.DataReceived, so this
// polls BytesToRead and raises the event through Mono's internal
// SerialPort.OnDataReceived(SerialDataReceivedEventArgs), as Windows would.
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace StandIn
{
    public static class SerialPump
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static void Start(Func<SerialPort> port)
        {
            MethodInfo raise = typeof(SerialPort).GetMethod("OnDataReceived", Any, null,
                new[] { typeof(SerialDataReceivedEventArgs) }, null);
            ConstructorInfo args = typeof(SerialDataReceivedEventArgs).GetConstructor(
                Any, null, new[] { typeof(SerialData) }, null);
            var thread = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        SerialPort p = port();
                        if (p != null && p.IsOpen && p.BytesToRead > 0)
                            raise.Invoke(p, new[] { args.Invoke(new object[] { SerialData.Chars }) });
                    }
                    catch (Exception) { }              // the port may close under us
                    Thread.Sleep(1);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
