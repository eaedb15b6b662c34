/*
 * Builds the list of startup entries and switches them on, off or away. getItemList reads four
 * sources in a fixed order: the current-user and all-users startup folders, the Run registry keys
 * (plus the Wow6432Node keys when the process is 64-bit), a pss folder under the Windows
 * directory, and the MSConfig startupreg key. Each entry becomes a ClassItemInfo whose status code
 * changeItemState later tests with ClassItemInfo's STATE_ masks. The isWin8 flag is set once by
 * the constructor and shared by both methods. When it is set, enabling and disabling only rewrite
 * byte flags under StartupApproved; otherwise files move to or from pss, and Run values are copied
 * to or from startupreg.
 */
using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

namespace SupChk
{
	/// <summary>
	/// Lists and switches startup items (startup folders and Run registry keys).
	/// </summary>
	internal class ClassTypeSup : InterfaceChecker
	{
		private const string REG_ENABLE_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
		private const string REG_DISABLE_KEY = "SOFTWARE\\Microsoft\\Shared Tools\\MSConfig\\startupreg";
		/// <summary>
		/// The code uses the StartupFolder, Run and Run32 subkeys of this key. Their values are
		/// byte arrays: a first byte of 3 is read as disabled, and 2 is written to enable.
		/// </summary>
		private const string REG_DISABLE_KEY_WIN8 = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\StartupApproved";
		private const string REG_ENABLE_KEY_WOW = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run";

		/// <summary>
		/// Both folder ids are passed to getSHFolderPath to find the per-user and the common
		/// startup folder.
		/// </summary>
		private const int CSIDL_STARTUP = 7;
		private const int CSIDL_COMMON_STARTUP = 24;

		private const string ERROR_CAPTION = "スタートアップでException発生";

		private NortaTra.CodeDebugFunc myDebug;
		private bool isWin8;

		private void debugWrite(string line)
		{
			if (myDebug != null)
			{
				myDebug.AddLine(line);
			}
		}

		private void debugWrite(Exception ex)
		{
			if (myDebug != null)
			{
				myDebug.WriteLine(ex);
			}
		}

		private ArrayList myDebugLine = new ArrayList();
		/// <summary>
		/// Index 0 means current user and 1 means all users in both arrays, which is the same
		/// meaning userIndex has in changeItemState. The name suffix is appended to files moved
		/// into pss, and the HKEY text is stored as the hkey value under startupreg.
		/// </summary>
		private string[] USER_TYPE_NAME = new string[] { ".Startup", ".CommonStartup" };
		private string[] USER_TYPE_HKEY = new string[] { "HKCU", "HKLM" };

		public ClassTypeSup()
		{
			checkVer();
		}

		public ClassTypeSup(NortaTra.CodeDebugFunc objDebug)
		{
			myDebug = objDebug;
			checkVer();
		}

		/// <summary>
		/// Any version from 6.2 upward sets isWin8, including major versions above 6. For example,
		/// 6.1 leaves it false, while 6.2 and 10.0 set it true.
		/// </summary>
		private void checkVer()
		{
			Version ver = Environment.OSVersion.Version;
			if ((ver.Major == 6 && ver.Minor > 1) || ver.Major > 6)
			{
				isWin8 = true;
			}
		}

		/// <summary>
		/// This checks the bitness of the running process, not of the OS, so a 32-bit process never
		/// reads the Wow6432Node keys.
		/// </summary>
		private bool Is64bit()
		{
			return IntPtr.Size == 8;
		}

		private void showException(Exception ex)
		{
			debugWrite(ex);
			MessageBox.Show(ex.Message, ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// userIndex 1 selects HKLM; any other value selects HKCU. On Windows 8 and later it
		/// returns the writable StartupApproved subkey, and Run32 is used only for HKLM with wow 1,
		/// which matches what getItemList reads. Before that it returns the plain or the
		/// Wow6432Node Run key. OpenSubKey yields null for a missing key, and the caller must close
		/// the result.
		/// </summary>
		private RegistryKey openRunKey(int userIndex, int wow)
		{
			RegistryKey root = (userIndex == 1) ? Registry.LocalMachine : Registry.CurrentUser;
			if (isWin8)
			{
				if (userIndex == 1 && wow == 1)
				{
					return root.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\Run32", true);
				}
				return root.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\Run", true);
			}
			if (wow == 1)
			{
				return root.OpenSubKey(REG_ENABLE_KEY_WOW, true);
			}
			return root.OpenSubKey(REG_ENABLE_KEY, true);
		}

		/// <summary>
		/// An existing value keeps all of its bytes except the first. A missing value becomes 12
		/// zero bytes with only byte 0 set to state. The cast throws if the value exists but is not
		/// binary.
		/// </summary>
		private void setApproved(RegistryKey key, string name, byte state)
		{
			byte[] approved = (byte[])key.GetValue(name);
			if (approved == null)
			{
				approved = new byte[12];
			}
			approved[0] = state;
			key.SetValue(name, approved);
		}

		/// <summary>
		/// Any exception stops the scan, is shown to the user, and the items gathered so far are
		/// still returned.
		/// </summary>
		public ArrayList getItemList()
		{
			ArrayList list = new ArrayList();
			ClassItemInfo info = null;
			RegistryKey runKey = null;
			RegistryKey approvedKey = null;
			string[] names = null;
			string work = null;
			int status = 0;
			int folderId = 0;
			string command = null;
			byte[] approved = null;
			int wowCount = 0;
			try
			{
				myDebugLine.Clear();
				debugWrite("---- ClassTypeSup.getItemList start ----");

				debugWrite("有効フォルダの一覧取得");
				// Current-user folder items get status 25 and all-users folder items get 26,
				// except that case 0 (current user) sets 26 and case 1 (all users) sets 25. On
				// Windows 8 and later, the matching read-only StartupFolder approval key is
				// opened, and its value names are bare file names.
				for (int user = 0; user < 2; user++)
				{
					switch (user)
					{
					case 0:
						debugWrite("カレントユーザー");
						folderId = CSIDL_STARTUP;
						status = 26;
						if (isWin8)
						{
							approvedKey = Registry.CurrentUser.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\StartupFolder");
						}
						break;
					case 1:
						debugWrite("全ユーザー");
						folderId = CSIDL_COMMON_STARTUP;
						status = 25;
						if (isWin8)
						{
							approvedKey = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\StartupFolder");
						}
						break;
					}
					// work is reused as a scratch string; a null path or a folder that does not
					// exist is skipped.
					work = NortaTra.CommonFunc.getSHFolderPath(folderId, NortaTra.CommonFunc.SHGFP_TYPE_CURRENT);
					if (work != null && Directory.Exists(work))
					{
						names = Directory.GetFiles(work);
						for (int n = 0; n < names.Length; n++)
						{
							if ((File.GetAttributes(names[n]) & FileAttributes.Hidden) != FileAttributes.Hidden)
							{
								debugWrite(names[n]);
								approved = null;
								if (approvedKey != null)
								{
									approved = (byte[])approvedKey.GetValue(Path.GetFileName(names[n]));
								}
								info = new ClassItemInfo();
								info.setType(ClassItemInfo.TYPE_SUP);
								try
								{
									work = Path.GetExtension(names[n]).ToLower();
								}
								catch (Exception)
								{
									work = "";
								}
								// Shortcut names drop their extension, so Foo.lnk is listed as
								// Foo. Other files keep their full name, and desktop.ini is
								// dropped by the continue before it is added.
								if (".lnk".CompareTo(work) == 0 || ".url".CompareTo(work) == 0)
								{
									try
									{
										work = Path.GetFileNameWithoutExtension(names[n]);
									}
									catch (Exception)
									{
										work = "--unknown--";
									}
									info.setName(work);
								}
								else
								{
									try
									{
										work = Path.GetFileName(names[n]);
									}
									catch (Exception)
									{
										work = "--unknown--";
									}
									info.setName(work);
									if ("desktop.ini".CompareTo(info.getName().ToLower()) == 0)
									{
										continue;
									}
								}
								info.setStatus(status);
								// Because & binds tighter than |, this clears STATE_ENB and then
								// sets STATE_DIS, keeping the other bits such as the user and
								// source flags.
								if (approved != null && approved[0] == 3)
								{
									info.setStatus(status & ~ClassItemInfo.STATE_ENB | ClassItemInfo.STATE_DIS);
								}
								// For folder items, command and filename are both the full path of
								// the file in the startup folder.
								info.setCommand(names[n]);
								info.setFilename(info.getCommand());
								list.Add(info);
							}
						}
					}
					// The key is closed and reset on every pass, so the second user never reads
					// the first user's approval flags.
					if (approvedKey != null)
					{
						approvedKey.Close();
					}
					approvedKey = null;
				}

				debugWrite("有効レジストリの一覧取得");
				// A 32-bit process makes one pass per user and reads only the native Run key.
				wowCount = 1;
				if (Is64bit())
				{
					wowCount = 2;
				}
				for (int user = 0; user < 2; user++)
				{
					for (int wow = 0; wow < wowCount; wow++)
					{
						switch (user)
						{
						case 0:
							switch (wow)
							{
							case 0:
								debugWrite("カレントユーザー");
								runKey = Registry.CurrentUser.OpenSubKey(REG_ENABLE_KEY);
								if (isWin8)
								{
									approvedKey = Registry.CurrentUser.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\Run");
								}
								break;
							case 1:
								debugWrite("カレントユーザーWOW");
								runKey = Registry.CurrentUser.OpenSubKey(REG_ENABLE_KEY_WOW);
								// The current-user WOW entries are checked against
								// StartupApproved\Run, not Run32, which is the same choice
								// openRunKey makes.
								if (isWin8)
								{
									approvedKey = Registry.CurrentUser.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\Run");
								}
								break;
							}
							// Registry items get status 22 for the current user and 21 for all
							// users.
							status = 22;
							break;
						case 1:
							switch (wow)
							{
							case 0:
								debugWrite("全ユーザー");
								runKey = Registry.LocalMachine.OpenSubKey(REG_ENABLE_KEY);
								if (isWin8)
								{
									approvedKey = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\Run");
								}
								break;
							case 1:
								debugWrite("全ユーザーWOW");
								runKey = Registry.LocalMachine.OpenSubKey(REG_ENABLE_KEY_WOW);
								if (isWin8)
								{
									approvedKey = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\Run32");
								}
								break;
							}
							status = 21;
							break;
						}
						if (runKey != null)
						{
							names = runKey.GetValueNames();
							for (int n = 0; n < names.Length; n++)
							{
								debugWrite("key -> " + names[n]);
								approved = null;
								if (approvedKey != null)
								{
									approved = (byte[])approvedKey.GetValue(names[n]);
								}
								// The as cast turns non-string values into null, so they are
								// skipped and logged just like empty commands.
								command = runKey.GetValue(names[n]) as string;
								if (command != null && command.Length > 0)
								{
									debugWrite("filename -> " + command);
									info = new ClassItemInfo();
									info.setType(ClassItemInfo.TYPE_SUP);
									info.setName(names[n]);
									info.setStatus(status);
									if (approved != null && approved[0] == 3)
									{
										info.setStatus(status & ~ClassItemInfo.STATE_ENB | ClassItemInfo.STATE_DIS);
									}
									info.setCommand(command);
									// The wow index is stored so that changeItemState reopens the
									// same Run key the item came from.
									info.setFilename(NortaTra.CommonFunc.SplitCommand(info.getCommand()));
									info.setWow(wow);
									list.Add(info);
								}
								else
								{
									debugWrite("key[" + names[n] + "] is null command");
								}
							}
							runKey.Close();
						}
						if (approvedKey != null)
						{
							approvedKey.Close();
						}
						approvedKey = null;
						runKey = null;
					}
				}

				debugWrite("無効フォルダの一覧取得");
				// pss holds the files that changeItemState moved out of a startup folder on
				// systems older than Windows 8. Each one is named as the original name plus the
				// user suffix.
				command = NortaTra.CommonFunc.GetWindowsDirectory() + "\\pss";
				if (Directory.Exists(command))
				{
					names = Directory.GetFiles(command);
					for (int n = 0; n < names.Length; n++)
					{
						command = "";
						info = new ClassItemInfo();
						info.setType(ClassItemInfo.TYPE_SUP);
						status = 0;
						// The loop checks .CommonStartup first, then .Startup. A match sets the
						// folder and status (42 for current user, 41 for all users), strips the
						// suffix and rebuilds the original path. For example, pss\Foo.lnk.Startup
						// gives command "<user startup folder>\Foo.lnk". If neither suffix
						// matches, status stays 0 and command stays empty.
						for (int t = USER_TYPE_NAME.Length - 1; t >= 0; t--)
						{
							if (names[n].EndsWith(USER_TYPE_NAME[t]))
							{
								switch (t)
								{
								case 0:
									debugWrite("カレントユーザー");
									folderId = CSIDL_STARTUP;
									status = 42;
									break;
								case 1:
									debugWrite("全ユーザー");
									folderId = CSIDL_COMMON_STARTUP;
									status = 41;
									break;
								}
							}
							debugWrite(names[n]);
							if (status != 0)
							{
								work = names[n].Substring(0, names[n].Length - USER_TYPE_NAME[t].Length);
								command = NortaTra.CommonFunc.getSHFolderPath(folderId, NortaTra.CommonFunc.SHGFP_TYPE_CURRENT);
								command = command + "\\" + Path.GetFileName(work);
								break;
							}
						}
						debugWrite("filename -> " + command);
						try
						{
							work = Path.GetExtension(command).ToLower();
						}
						catch (Exception)
						{
							work = "";
						}
						// With no suffix match, command is empty, so the extension is empty too
						// and the name comes from the pss file itself.
						if (".lnk".CompareTo(work) == 0 || ".url".CompareTo(work) == 0)
						{
							try
							{
								work = Path.GetFileNameWithoutExtension(command);
							}
							catch (Exception)
							{
								work = "--unknown--";
							}
							info.setName(work);
						}
						else
						{
							try
							{
								// A file with a user suffix is named as in its startup folder.
								work = Path.GetFileName(status != 0 ? command : names[n]);
							}
							catch (Exception)
							{
								work = "--unknown--";
							}
							info.setName(work);
							if ("desktop.ini".CompareTo(info.getName().ToLower()) == 0)
							{
								continue;
							}
						}
						// filename is the file's real place in pss, while command and the display
						// name are the startup-folder path it would return to. Enabling the item
						// moves it from filename.
						info.setStatus(status);
						info.setFilename(names[n]);
						info.setDispFileName(command);
						info.setCommand(command);
						list.Add(info);
					}
				}

				debugWrite("無効レジストリの一覧取得");
				// startupreg has one subkey per disabled Run value, holding the command, hkey,
				// item and key values that changeItemState writes. An hkey other than HKLM,
				// including a missing one, is treated as current user.
				runKey = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY);
				if (runKey != null)
				{
					names = runKey.GetSubKeyNames();
					runKey.Close();
					for (int n = 0; n < names.Length; n++)
					{
						runKey = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY + "\\" + names[n]);
						work = (string)runKey.GetValue("hkey");
						if ("HKLM".CompareTo(work) == 0)
						{
							debugWrite("全ユーザー");
							status = 37;
						}
						else
						{
							debugWrite("カレントユーザー");
							status = 38;
						}
						command = (string)runKey.GetValue("command");
						debugWrite("key -> " + names[n]);
						debugWrite("filename -> " + command);
						if (command != null && command.Length > 0)
						{
							info = new ClassItemInfo();
							info.setType(ClassItemInfo.TYPE_SUP);
							info.setName((string)runKey.GetValue("item"));
							info.setKeyName((string)runKey.GetValue("key"));
							info.setStatus(status);
							info.setCommand(command);
							info.setFilename(NortaTra.CommonFunc.SplitCommand(info.getCommand()));
							// The wow flag is taken from the stored Run key path, matched without
							// regard to case.
							if (info.getKeyName().ToLower().IndexOf("wow6432node") >= 0)
							{
								info.setWow(1);
							}
							list.Add(info);
						}
						else
						{
							debugWrite("key[" + names[n] + "] is null command");
						}
						runKey.Close();
						runKey = null;
					}
				}
				debugWrite("---- ClassTypeSup.getItemList end   ----");
			}
			catch (Exception ex)
			{
				showException(ex);
			}
			return list;
		}

		/// <summary>
		/// inState is STATE_ENB to enable, STATE_DIS to disable, or 0 to delete; any other value
		/// returns false. The hive is chosen from the STATE_ALL bits of the item. On Windows 8 and
		/// later, the writable StartupFolder approval key is opened first, and the outer finally
		/// closes whatever key is still held.
		/// </summary>
		public bool changeItemState(ClassItemInfo inInfo, int inState)
		{
			bool result = false;
			int folderId = 0;
			int userIndex = 0;
			string source = null;
			string dest = null;
			string suffix = null;
			string baseName = null;
			RegistryKey key = null;
			RegistryKey subKey = null;
			try
			{
				myDebugLine.Clear();
				debugWrite("---- ClassTypeSup.changeItemState start ----");
				// All bits of STATE_ALL must be set before the item is treated as an all-users
				// item.
				if ((inInfo.getStatus() & ClassItemInfo.STATE_ALL) == ClassItemInfo.STATE_ALL)
				{
					debugWrite("全ユーザー");
					folderId = CSIDL_COMMON_STARTUP;
					suffix = USER_TYPE_NAME[1];
					userIndex = 1;
					if (isWin8)
					{
						key = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\StartupFolder", true);
					}
				}
				else
				{
					debugWrite("カレントユーザー");
					folderId = CSIDL_STARTUP;
					suffix = USER_TYPE_NAME[0];
					userIndex = 0;
					if (isWin8)
					{
						key = Registry.CurrentUser.OpenSubKey(REG_DISABLE_KEY_WIN8 + "\\StartupFolder", true);
					}
				}
				switch (inState)
				{
				case ClassItemInfo.STATE_ENB:
					debugWrite("有効化");
					// An item that is already enabled counts as success and nothing is changed.
					if ((inInfo.getStatus() & ClassItemInfo.STATE_ENB) == ClassItemInfo.STATE_ENB)
					{
						result = true;
					}
					else if ((inInfo.getStatus() & ClassItemInfo.STATE_FLD) == ClassItemInfo.STATE_FLD)
					{
						if (isWin8)
						{
							setApproved(key, Path.GetFileName(inInfo.getFilename()), 2);
							result = true;
						}
						else
						{
							// Here filename is the pss file, and stripping the suffix gives the
							// original name: Foo.lnk.Startup becomes Foo.lnk and is moved back
							// into the startup folder. An existing file is deleted first because
							// File.Move does not overwrite.
							dest = Path.GetFileName(inInfo.getFilename());
							baseName = dest.Substring(0, dest.Length - suffix.Length);
							source = inInfo.getFilename();
							dest = NortaTra.CommonFunc.getSHFolderPath(folderId, NortaTra.CommonFunc.SHGFP_TYPE_CURRENT);
							dest = dest + "\\" + baseName;
							try
							{
								if (File.Exists(dest))
								{
									File.Delete(dest);
								}
								File.Move(source, dest);
								result = true;
							}
							catch (Exception ex)
							{
								showException(ex);
								result = false;
							}
						}
					}
					else if ((inInfo.getStatus() & ClassItemInfo.STATE_REG) == ClassItemInfo.STATE_REG)
					{
						try
						{
							// The StartupFolder key is closed before the variable is reused for
							// the Run or approval key.
							if (key != null)
							{
								key.Close();
							}
							key = openRunKey(userIndex, inInfo.getWow());
							if (isWin8)
							{
								setApproved(key, Path.GetFileName(inInfo.getName()), 2);
								result = true;
							}
							else
							{
								// The command is written back to the Run value, and then the
								// startupreg copy is removed. result is true only if that copy
								// existed.
								key.SetValue(inInfo.getName(), inInfo.getCommand(), RegistryValueKind.String);
								key.Close();
								key = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY, true);
								subKey = key.OpenSubKey(inInfo.getName());
								if (subKey != null)
								{
									subKey.Close();
									key.DeleteSubKeyTree(inInfo.getName());
									result = true;
								}
							}
						}
						catch (Exception ex)
						{
							showException(ex);
							result = false;
						}
						finally
						{
							if (key != null)
							{
								key.Close();
								key = null;
							}
						}
					}
					break;
				case ClassItemInfo.STATE_DIS:
					debugWrite("無効化");
					if ((inInfo.getStatus() & ClassItemInfo.STATE_DIS) == ClassItemInfo.STATE_DIS)
					{
						// This early return still passes through the outer finally, so the
						// StartupFolder key gets closed.
						return true;
					}
					if ((inInfo.getStatus() & ClassItemInfo.STATE_FLD) == ClassItemInfo.STATE_FLD)
					{
						if (isWin8)
						{
							setApproved(key, Path.GetFileName(inInfo.getFilename()), 3);
							result = true;
						}
						else
						{
							// This is the reverse of the enable move. For example,
							// "<startup>\Foo.lnk" for the current user becomes
							// pss\Foo.lnk.Startup, which is the form getItemList parses.
							source = inInfo.getFilename();
							dest = NortaTra.CommonFunc.GetWindowsDirectory() + "\\pss";
							if (!Directory.Exists(dest))
							{
								Directory.CreateDirectory(dest);
							}
							dest = dest + "\\" + Path.GetFileName(source);
							dest += USER_TYPE_NAME[userIndex];
							try
							{
								if (File.Exists(dest))
								{
									File.Delete(dest);
								}
								File.Move(source, dest);
								result = true;
							}
							catch (Exception ex)
							{
								showException(ex);
								result = false;
							}
						}
					}
					else if ((inInfo.getStatus() & ClassItemInfo.STATE_REG) == ClassItemInfo.STATE_REG)
					{
						try
						{
							if (!isWin8)
							{
								// CreateSubKey opens or creates the key. If it returns null, the
								// MSConfig parent is created and the call is retried.
								key = Registry.LocalMachine.CreateSubKey(REG_DISABLE_KEY);
								if (key == null)
								{
									key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Shared Tools\\MSConfig");
									if (key != null)
									{
										key.Close();
									}
									key = Registry.LocalMachine.CreateSubKey(REG_DISABLE_KEY);
								}
								// The backup subkey and its values are written before the Run
								// value is deleted, so a failed delete still leaves the command
								// stored.
								key.CreateSubKey(inInfo.getName()).Close();
								key.Close();
								key = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY + "\\" + inInfo.getName(), true);
								key.SetValue("command", inInfo.getCommand(), RegistryValueKind.String);
								key.SetValue("hkey", USER_TYPE_HKEY[userIndex], RegistryValueKind.String);
								key.SetValue("inimapping", "0", RegistryValueKind.String);
								key.SetValue("item", inInfo.getName());
								switch (inInfo.getWow())
								{
								case 0:
									key.SetValue("key", REG_ENABLE_KEY, RegistryValueKind.String);
									break;
								case 1:
									key.SetValue("key", REG_ENABLE_KEY_WOW, RegistryValueKind.String);
									break;
								}
							}
							if (key != null)
							{
								key.Close();
							}
							// The Run value itself is removed before Windows 8; from Windows 8 on,
							// its approval byte is set to 3 instead.
							key = openRunKey(userIndex, inInfo.getWow());
							if (isWin8)
							{
								setApproved(key, Path.GetFileName(inInfo.getName()), 3);
							}
							else
							{
								key.DeleteValue(inInfo.getName());
							}
							result = true;
						}
						catch (Exception ex)
						{
							showException(ex);
							result = false;
						}
						finally
						{
							if (key != null)
							{
								key.Close();
								key = null;
							}
						}
					}
					break;
				// Deleting a folder item removes the file at filename, which for a disabled item
				// is in pss. Deleting a registry item removes only its startupreg subkey.
				case 0:
					debugWrite("削除");
					if ((inInfo.getStatus() & ClassItemInfo.STATE_FLD) == ClassItemInfo.STATE_FLD)
					{
						try
						{
							File.Delete(inInfo.getFilename());
							result = true;
						}
						catch (Exception ex)
						{
							showException(ex);
							result = false;
						}
					}
					else if ((inInfo.getStatus() & ClassItemInfo.STATE_REG) == ClassItemInfo.STATE_REG)
					{
						try
						{
							key = Registry.LocalMachine.OpenSubKey(REG_DISABLE_KEY, true);
							if (key != null)
							{
								subKey = key.OpenSubKey(inInfo.getName());
								if (subKey != null)
								{
									subKey.Close();
									key.DeleteSubKeyTree(inInfo.getName());
									result = true;
								}
							}
						}
						catch (Exception ex)
						{
							showException(ex);
							result = false;
						}
						finally
						{
							if (key != null)
							{
								key.Close();
								key = null;
							}
						}
					}
					break;
				}
				debugWrite("---- ClassTypeSup.changeItemState end   ----");
			}
			catch (Exception ex)
			{
				showException(ex);
				result = false;
			}
			finally
			{
				// This closes any key a branch left open, such as the StartupFolder key when the
				// item is not a registry item.
				if (key != null)
				{
					key.Close();
				}
				key = null;
			}
			return result;
		}
	}
}
