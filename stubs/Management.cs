// Stand-in for the framework's System.Management (WMI) off Windows: only a
// "Win32_Service.Name='...'" object, read from the service's registry key
// (HKLM\SYSTEM\CurrentControlSet\services\<name>). Only the members that SupChk calls.
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
	public class ManagementObject
	{
		private string myName;
		private Dictionary<string, object> myValues;

		public ManagementObject(string inPath)
		{
			int start = inPath.IndexOf('\'') + 1;
			myName = Regex.Replace(inPath.Substring(start, inPath.LastIndexOf('\'') - start), @"\\(.)", "$1");
		}

		public void Get()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServiceController.SERVICES_KEY + "\\" + myName))
			{
				if (key == null)
				{
					throw new InvalidOperationException("Not found: Win32_Service " + myName);
				}
				myValues = new Dictionary<string, object>();
				foreach (string name in key.GetValueNames())
				{
					myValues[name] = key.GetValue(name);
				}
			}
		}

		public object this[string inName]
		{
			get
			{
				object value;
				return myValues.TryGetValue(inName, out value) ? value : null;
			}
		}

		public void Dispose()
		{
			myValues = null;
		}
	}
}
