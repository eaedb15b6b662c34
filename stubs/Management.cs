// Stand-in for the framework's System.Management (WMI) off Windows: only a
// "Win32_Service.Name='...'" object, read from the service's registry key
// (HKLM\SYSTEM\CurrentControlSet\services\<name>). Only the members that SupChk calls.
using System;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
	public class ManagementObject
	{
		private string myName;
		private RegistryKey myKey;

		public ManagementObject(string inPath)
		{
			int start = inPath.IndexOf('\'') + 1;
			myName = Regex.Replace(inPath.Substring(start, inPath.LastIndexOf('\'') - start), @"\\(.)", "$1");
		}

		public void Get()
		{
			myKey = Registry.LocalMachine.OpenSubKey(ServiceController.SERVICES_KEY + "\\" + myName);
			if (myKey == null)
			{
				throw new InvalidOperationException("Not found: Win32_Service " + myName);
			}
		}

		public object this[string inName]
		{
			get { return myKey.GetValue(inName); }
		}

		public void Dispose()
		{
			if (myKey != null)
			{
				myKey.Close();
			}
		}
	}
}
