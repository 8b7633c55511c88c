// One short example of BrisaZo, as a caller uses it. Arguments: a key under HKEY_LOCAL_MACHINE, a
// value's name and the value to write there, then a file whose icon to get.
using System;
using System.Drawing;
using BrisaZo;
using BrisaZo.ENUM;

class Program
{
    static void Main(string[] args)
    {
        Functions.WriteReg(args[0], args[1], args[2], REG_TYPE.LM);
        Console.WriteLine("ReadReg: " + Functions.ReadReg(args[0], args[1], REG_TYPE.LM));
        Console.WriteLine("GetDpiRate: " + Functions.GetDpiRate());
        Console.WriteLine("GetUICulture: " + Functions.GetUICulture());
        Console.WriteLine("GetBrand: " + Functions.GetBrand());
        Console.WriteLine("IsGuest: " + Functions.IsGuest);
        Console.WriteLine("IsAdministrator: " + Functions.IsAdministrator);
        Console.WriteLine("IsX64System: " + Functions.IsX64System());
        Console.WriteLine("DebugKey: " + Functions.DebugKey());
        Functions.LogMessageStatic("Program.Main", "Hello from the example");

        using (Icon icon = Functions.GetAppIcon(args[3], 0))
        {
            Console.WriteLine("GetAppIcon: " + (icon == null ? "no icon" : icon.Width + "x" + icon.Height));
        }
    }
}
