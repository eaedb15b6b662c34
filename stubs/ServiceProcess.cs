// Stand-in for the framework's System.ServiceProcess off Windows, where there is no service
// control manager: the service database is read from the registry, as Windows keeps it
// (HKLM\SYSTEM\CurrentControlSet\services), and each service's state is kept in this process
// only, beginning Stopped. Only the members that SupChk calls.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Stopped = 1,
		StartPending = 2,
		StopPending = 3,
		Running = 4,
		ContinuePending = 5,
		PausePending = 6,
		Paused = 7,
	}

	public class ServiceController
	{
		internal const string SERVICES_KEY = "SYSTEM\\CurrentControlSet\\services";

		private static Dictionary<string, ServiceControllerStatus> myStatusList = new Dictionary<string, ServiceControllerStatus>();

		public string ServiceName { get; private set; }
		public string DisplayName { get; private set; }

		public static ServiceController[] GetServices()
		{
			List<ServiceController> list = new List<ServiceController>();
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SERVICES_KEY))
			{
				if (key != null)
				{
					foreach (string name in key.GetSubKeyNames())
					{
						using (RegistryKey sub = key.OpenSubKey(name))
						{
							ServiceController sc = new ServiceController();
							sc.ServiceName = name;
							sc.DisplayName = (sub.GetValue("DisplayName") as string) ?? name;
							list.Add(sc);
						}
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// This getter reads the shared table each time, so a change shows at once; the framework
		/// class caches status until Refresh is called.
		/// </summary>
		public ServiceControllerStatus Status
		{
			get
			{
				ServiceControllerStatus status;
				return myStatusList.TryGetValue(ServiceName, out status) ? status : ServiceControllerStatus.Stopped;
			}
		}

		public void Start()
		{
			object start = null;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SERVICES_KEY + "\\" + ServiceName))
			{
				if (key != null)
				{
					start = key.GetValue("Start");
				}
			}
			if (start is int && (int)start == 4)
			{
				throw new InvalidOperationException(String.Format("Cannot start service {0}: the service is disabled.", ServiceName));
			}
			// This goes straight to Running, whereas the framework's Start can return while the
			// service is still StartPending.
			change(ServiceControllerStatus.Stopped, ServiceControllerStatus.Running, "start");
		}

		public void Stop()
		{
			if (Status == ServiceControllerStatus.Stopped)
			{
				throw new InvalidOperationException(String.Format("Cannot stop service {0}: the service is not started.", ServiceName));
			}
			setStatus(ServiceControllerStatus.Stopped);
		}

		public void Pause()
		{
			change(ServiceControllerStatus.Running, ServiceControllerStatus.Paused, "pause");
		}

		public void Continue()
		{
			change(ServiceControllerStatus.Paused, ServiceControllerStatus.Running, "continue");
		}

		private void change(ServiceControllerStatus inFrom, ServiceControllerStatus inTo, string inVerb)
		{
			if (Status != inFrom)
			{
				throw new InvalidOperationException(String.Format("Cannot {0} service {1}: the service is {2}.", inVerb, ServiceName, Status));
			}
			setStatus(inTo);
		}

		private void setStatus(ServiceControllerStatus inStatus)
		{
			myStatusList[ServiceName] = inStatus;
		}
	}
}
