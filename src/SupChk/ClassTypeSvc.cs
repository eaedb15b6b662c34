/*
 * Lists Windows services and changes their running state and start type. getItemList enumerates
 * services through ServiceController and reads ImagePath, Start and DelayedAutoStart from each
 * service's registry key. It also fetches the Description through WMI and wraps each service in a
 * ClassItemInfo that keeps its controller and a file name resolved by CommonFunc. changeItemState
 * and changeItemStartType act on such items, the first through the stored controller and the
 * second by running sc.exe config. Each method clears myDebugLine and reports errors through the
 * debug object and a message box rather than throwing.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Diagnostics;
using System.Management;
using NortaTra;

namespace SupChk
{
	internal class ClassTypeSvc : InterfaceChecker
	{
		/// <summary>
		/// Stays null with the parameterless constructor, in which case both debugWrite overloads
		/// do nothing.
		/// </summary>
		private NortaTra.CodeDebugFunc myDebug = null;
		private void debugWrite(String line)
		{
			if (myDebug != null) myDebug.AddLine(line);
		}
		private void debugWrite(Exception ex)
		{
			if (myDebug != null) myDebug.WriteLine(ex);
		}
		private ArrayList myDebugLine = new ArrayList();

		public ClassTypeSvc()
		{
		}

		public ClassTypeSvc(NortaTra.CodeDebugFunc objDebug)
		{
			myDebug = objDebug;
		}

		/// <summary>
		/// サービス一覧取得
		/// </summary>
		/// <returns></returns>
		public ArrayList getItemList()
		{
			ArrayList lstRet = new ArrayList();
			ClassItemInfo ciTmp = null;
			RegistryKey rgSvc = null;
			ServiceController[] scServices = null;
			String strItem = null;
			int intStart = 0;
			int intDelay = 0;
			ManagementObject mgObj = null;

			try
			{
				myDebugLine.Clear(); debugWrite("---- ClassTypeSvc.getItemList start ----");

				scServices = System.ServiceProcess.ServiceController.GetServices();

				for (int i = 0; i < scServices.Length; i++)
				{
					debugWrite(scServices[i].ServiceName);
					// Reset for each service so that values read for one service never carry over
					// to the next.
					strItem = "";
					intStart = 0;
					intDelay = 0;

					try
					{
						// The service's registry key holds ImagePath, Start and DelayedAutoStart;
						// a missing key leaves the defaults set above.
						rgSvc = Registry.LocalMachine.OpenSubKey(String.Format("{0}{1}",
							"SYSTEM\\CurrentControlSet\\services\\", scServices[i].ServiceName));
						if (rgSvc != null)
						{
							try
							{ strItem = (String)rgSvc.GetValue("ImagePath"); }
							catch (Exception) { strItem = ""; }

							// Start and DelayedAutoStart are read in separate try blocks. A
							// missing value comes back as null, the int cast then throws, and only
							// that value falls back to 0.
							try
							{ intStart = (int)rgSvc.GetValue("Start"); }
							catch (Exception) { intStart = 0; }

							try
							{ intDelay = (int)rgSvc.GetValue("DelayedAutoStart"); }
							catch (Exception) { intDelay = 0; }
						}
					}
					catch (Exception) { }
					finally
					{
						if (rgSvc != null)
							rgSvc.Close();
					}


					ciTmp = new ClassItemInfo();
					ciTmp.setType(ClassItemInfo.TYPE_SVC);
					ciTmp.setName(scServices[i].DisplayName);
					ciTmp.setKeyName(scServices[i].ServiceName);
					ciTmp.setCommand(strItem);
					ciTmp.setFilename(NortaTra.CommonFunc.getFilenameFromCommand(ciTmp.getCommand()));
					try
					{
						// The service name is escaped for the WMI object path, with backslashes
						// doubled and single quotes prefixed by a backslash, so a'b becomes
						// Win32_Service.Name='a\'b'.
						mgObj = new ManagementObject("Win32_Service.Name='"
							+ scServices[i].ServiceName.Replace("\\", "\\\\").Replace("'", "\\'") + "'");
						// Get fetches the instance; if it or the read throws, the description is
						// left empty.
						mgObj.Get();
						strItem = (String)mgObj["Description"];
					}
					catch (Exception) { strItem = ""; }
					finally
					{
						if (mgObj != null)
							mgObj.Dispose();
					}
					ciTmp.setDescription(strItem);
					ciTmp.setService(scServices[i]);
					// Start values 2, 3 and 4 map to auto, demand and disabled, and a non-zero
					// DelayedAutoStart turns auto into delayed auto. Any other value, including
					// the 0 default used when Start could not be read, leaves setStart uncalled.
					switch (intStart)
					{
						case 2:		// 自動
							ciTmp.setStart(ClassItemInfo.SERVICE_AUTO_START);
							if (intDelay != 0)
							{
								// 自動(遅延開始)
								ciTmp.setStart(ClassItemInfo.SERVICE_DELAYED_AUTO_START);
							}
							break;
						case 3:		// 手動
							ciTmp.setStart(ClassItemInfo.SERVICE_DEMAND_START);
							break;
						case 4:		// 無効
							ciTmp.setStart(ClassItemInfo.SERVICE_DISABLED);
							break;
						default:	// その他
							break;
					}

					// An exception outside the inner try blocks ends the loop, and the method then
					// returns the items gathered so far.
					lstRet.Add(ciTmp);
				}	// for

				debugWrite("---- ClassTypeSvc.getItemList end   ----");
			}
			catch (Exception ex)
			{
				debugWrite(ex);
				MessageBox.Show(ex.Message, "サービスでException発生"
								, MessageBoxButtons.OK
								, MessageBoxIcon.Hand);
				ex = null;
			}
			finally
			{
				if (rgSvc != null)
				{
					rgSvc.Close();
					rgSvc = null;
				}
			}

			return lstRet;
		}


		/// <summary>
		/// サービス状態変更処理
		/// </summary>
		/// <param name="inInfo"></param>
		/// <param name="inState"></param>
		/// <returns></returns>
		public bool changeItemState(ClassItemInfo inInfo, int inState)
		{
			bool blnRet = false;

			try
			{
				myDebugLine.Clear(); debugWrite("---- ClassTypeSvc.changeItemState start ----");
				debugWrite(inInfo.getName());

				// inState is a bit set: STATE_RUN starts, STATE_STP stops, STATE_SLP toggles pause
				// and continue; when several bits are set they run in that order.
				if ((inState & ClassItemInfo.STATE_RUN) == ClassItemInfo.STATE_RUN)
				{
					debugWrite("Start");
					// Start and Stop issue the request and return without waiting for the service
					// to reach the new status.
					inInfo.getService().Start();
				}
				if ((inState & ClassItemInfo.STATE_STP) == ClassItemInfo.STATE_STP)
				{
					debugWrite("Stop");
					inInfo.getService().Stop();
				}
				if ((inState & ClassItemInfo.STATE_SLP) == ClassItemInfo.STATE_SLP)
				{
					// Pause is sent only when running and Continue only when paused; any other
					// state makes the STATE_SLP bit do nothing.
					if (inInfo.getService().Status == ServiceControllerStatus.Running)
					{
						debugWrite("Pause");
						inInfo.getService().Pause();
					}
					else if (inInfo.getService().Status == ServiceControllerStatus.Paused)
					{
						debugWrite("Continue");
						inInfo.getService().Continue();
					}
				}
				// True means every requested call was issued without throwing, not that the
				// service reached the new state.
				blnRet = true;

				debugWrite("---- ClassTypeSvc.changeItemState end   ----");
			}
			catch (Exception ex)
			{
				debugWrite(ex);
				MessageBox.Show(ex.Message, "サービスでException発生"
								, MessageBoxButtons.OK
								, MessageBoxIcon.Hand);
				ex = null;

				blnRet = false;
			}

			return blnRet;
		}

		/// <summary>
		/// サービス起動種別変更処理
		/// </summary>
		/// <param name="inInfo"></param>
		/// <param name="inStartType"></param>
		/// <returns></returns>
		public bool changeItemStartType(ClassItemInfo inInfo, int inStartType)
		{
			bool blnRet = false;
			// inStartType indexes this array, so 0 gives auto, 1 demand, 2 disabled and 3
			// delayed-auto; a value outside 0..3 throws and the method returns false.
			String[] strType = {"auto", "demand", "disabled", "delayed-auto"};
			String strCommand = null;
			ProcessStartInfo psInfo = null;
			Process pProcess = null;
			String strRetCommand = null;

			try
			{
				myDebugLine.Clear(); debugWrite("---- ClassTypeSvc.changeItemStartType start ----");
				debugWrite(inInfo.getName());
				// Example: key name Spooler with inStartType 1 gives config "Spooler" start=
				// demand. Quotes are removed from the key so it stays one quoted argument, and sc
				// needs the space after start=.
				strCommand = String.Format("config \"{0}\" start= {1}",
					(inInfo.getKeyName() ?? "").Replace("\"", ""), strType[inStartType]);

				psInfo = new ProcessStartInfo();
				// sc.exe is taken by full path from the system folder rather than searched for on
				// Path.
				psInfo.FileName = System.IO.Path.Combine(Environment.SystemDirectory, "sc.exe");
				psInfo.RedirectStandardInput = false;
				psInfo.RedirectStandardOutput = true;
				psInfo.UseShellExecute = false;
				psInfo.CreateNoWindow = true;
				psInfo.Arguments = strCommand;
				pProcess = System.Diagnostics.Process.Start(psInfo);
				strRetCommand = pProcess.StandardOutput.ReadToEnd();
				if (strRetCommand == null) strRetCommand = "";
				pProcess.WaitForExit();
				// Success is judged by the text output ending in SUCCESS followed by CRLF, not by
				// the exit code. Output is read to its end before waiting so the pipe cannot fill
				// and block.
				blnRet = strRetCommand.EndsWith("SUCCESS\r\n");

				debugWrite("---- ClassTypeSvc.changeItemStartType end   ----");
			}
			catch (Exception ex)
			{
				debugWrite(ex);
				MessageBox.Show(ex.Message, "サービスでException発生"
								, MessageBoxButtons.OK
								, MessageBoxIcon.Hand);
				ex = null;
				blnRet = false;
			}
			finally
			{
				if (pProcess != null)
					pProcess.Close();
			}

			return blnRet;
		}
	}
}
