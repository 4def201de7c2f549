// Linux+Mono glue, not part of the product: runs the configuration tool (path given as the
// argument) with StandIn.SerialPump feeding its form's serial port, since Mono never raises
// DataReceived. Uses reflection only, so it does not depend on the program building.
using System;
using System.IO.Ports;
using System.Reflection;

static class Program
{
    [STAThread]
    static void Main(string[] argv)
    {
        Assembly program = Assembly.LoadFrom(argv[0]);
        Type form = program.GetType("数据记录仪配置工具.frmMain", true);
        FieldInfo main = form.GetField("MyMainForm", BindingFlags.Public | BindingFlags.Static);
        FieldInfo port = form.GetField("serialPort_主机", BindingFlags.Public | BindingFlags.Instance);
        StandIn.SerialPump.Start(() =>
        {
            object f = main.GetValue(null);
            return f == null ? null : (SerialPort)port.GetValue(f);
        });
        program.EntryPoint.Invoke(null, null);
    }
}
