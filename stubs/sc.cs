// Stand-in for the Windows sc.exe on Linux: only `sc config "<name>" start= <type>`, which
// ClassTypeSvc.changeItemStartType runs. It writes the service's start type to its registry
// key (HKLM\SYSTEM\CurrentControlSet\services\<name>), where Windows keeps it.
using System;
using Microsoft.Win32;

class Sc
{
	static int Main(string[] inArgs)
	{
		string[] types = { "auto", "demand", "disabled", "delayed-auto" };
		int[] starts = { 2, 3, 4, 2 };
		int type = (inArgs.Length == 4 && inArgs[0] == "config" && inArgs[2] == "start=") ? Array.IndexOf(types, inArgs[3]) : -1;
		if (type < 0)
		{
			Console.Write("[SC] ChangeServiceConfig FAILED 87:\r\n\r\nThe parameter is incorrect.\r\n");
			return 87;
		}
		using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\services\\" + inArgs[1], true))
		{
			if (key == null)
			{
				Console.Write("[SC] OpenService FAILED 1060:\r\n\r\nThe specified service does not exist as an installed service.\r\n");
				return 1060;
			}
			key.SetValue("Start", starts[type], RegistryValueKind.DWord);
			if (starts[type] == 2)
			{
				key.SetValue("DelayedAutoStart", type == 3 ? 1 : 0, RegistryValueKind.DWord);
			}
		}
		Console.Write("[SC] ChangeServiceConfig SUCCESS\r\n");
		return 0;
	}
}
