/*
 * Tests the three checkers and the CommonFunc helpers against registry keys, a startup folder and
 * a child process. Each test writes its fixtures first and then looks items up by name after every
 * change, so each assert sees a fresh listing rather than an object kept from earlier. The tests
 * run one at a time because they write shared state such as the current user's Run key and the
 * services key, which FormMainTests also reads.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using NortaTra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SupChk.Tests
{
	/// <summary>
	/// 各チェッカーの一覧取得と状態変更(make testの使い捨てレジストリ・フォルダ上で実行)
	/// </summary>
	public class CheckerTests
	{
		/// <summary>
		/// Linear scan by display name. The first match wins when names repeat, and null is
		/// returned when there is no match, which the delete test relies on.
		/// </summary>
		internal static ClassItemInfo find(InterfaceChecker inChecker, string inName)
		{
			foreach (ClassItemInfo info in inChecker.getItemList()) {
				if (info.getName() == inName) {
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Also used by FormMainTests to plant a Run entry.
		/// </summary>
		internal static void setRunValue(string inName, string inCommand)
		{
			// CreateSubKey opens the Run key or creates it, so an empty registry needs no setup;
			// SetValue overwrites an existing value of the same name.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run")) {
				key.SetValue(inName, inCommand);
			}
		}

		private static void setService(string inName, string inDisplayName, int inStart, int inDelayed)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\services\" + inName)) {
				key.SetValue("DisplayName", inDisplayName);
				key.SetValue("Description", inDisplayName + "の説明");
				key.SetValue("ImagePath", "/usr/bin/" + inName + " -k net");
				// Int arguments are stored as DWORD values, which the stub's Start check (start is
				// int) depends on.
				key.SetValue("Start", inStart);
				key.SetValue("DelayedAutoStart", inDelayed);
			}
		}

		[Fact]
		public void startupItemsAreDisabledEnabledAndDeleted()
		{
			ClassTypeSup sup = new ClassTypeSup(new CodeDebugFunc());
			string folder = CommonFunc.getSHFolderPath(CommonFunc.CSIDL_STARTUP, CommonFunc.SHGFP_TYPE_CURRENT);
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "folder-item.desktop"), "");
			setRunValue("run-item", "/bin/true --run");

			// Run-key and folder items report different status codes even when both are enabled
			// (22 and 26), and disabling changes each one (to 38 and 42), so both kinds are
			// checked separately.
			Assert.Equal(22, find(sup, "run-item").getStatus());
			Assert.Equal("有効", find(sup, "run-item").getStatusStr());
			Assert.Equal(26, find(sup, "folder-item.desktop").getStatus());

			Assert.True(sup.changeItemState(find(sup, "run-item"), ClassItemInfo.STATE_DIS));
			Assert.True(sup.changeItemState(find(sup, "folder-item.desktop"), ClassItemInfo.STATE_DIS));
			Assert.Equal(38, find(sup, "run-item").getStatus());
			Assert.Equal("無効", find(sup, "run-item").getStatusStr());
			Assert.Equal(42, find(sup, "folder-item.desktop").getStatus());

			Assert.True(sup.changeItemState(find(sup, "run-item"), ClassItemInfo.STATE_ENB));
			Assert.True(sup.changeItemState(find(sup, "folder-item.desktop"), ClassItemInfo.STATE_ENB));
			Assert.Equal(22, find(sup, "run-item").getStatus());
			Assert.Equal(26, find(sup, "folder-item.desktop").getStatus());

			// State 0 deletes the item: the file is removed and the item no longer appears in the
			// listing.
			Assert.True(sup.changeItemState(find(sup, "folder-item.desktop"), 0));
			Assert.False(File.Exists(Path.Combine(folder, "folder-item.desktop")));
			Assert.Null(find(sup, "folder-item.desktop"));
		}

		[Fact]
		public void startupCommandWithMshtaIsCaution()
		{
			ClassTypeSup sup = new ClassTypeSup(new CodeDebugFunc());
			setRunValue("hta-item", "/usr/bin/mshta.exe http://example.invalid/a.hta");
			// The upper-case variant shows the caution check ignores case.
			setRunValue("upper-item", "/usr/bin/MSHTA.EXE a.hta");

			Assert.True(find(sup, "hta-item").checkCaution());
			Assert.True(find(sup, "upper-item").checkCaution());
		}

		[Fact]
		public void processIsListedAndEnded()
		{
			ClassTypePrc prc = new ClassTypePrc(new CodeDebugFunc());
			ClassItemInfo item = null;
			ClassItemInfo stale = new ClassItemInfo();

			// sleep 60 gives a process that lives long enough to be listed and ended. If its PID
			// were not listed, item would stay null and the next assert would throw.
			using (Process child = Process.Start("sleep", "60")) {
				foreach (ClassItemInfo info in prc.getItemList()) {
					if (info.getId() == child.Id) {
						item = info;
					}
				}
				Assert.Equal("sleep", item.getName());

				// 先に終了したプロセスの項目は、そのIDを後から得たプロセスを終了しない
				stale.setName(item.getName());
				stale.setId(item.getId());
				// A copy with the same name and PID but a start time one minute earlier is
				// refused, and the child keeps running, so a matching PID alone is not enough to
				// end a process.
				stale.setTime(item.getTime().AddMinutes(-1));
				Assert.False(prc.changeItemState(stale, ClassItemInfo.STATE_STP));
				Assert.False(child.HasExited);

				Assert.True(prc.changeItemState(item, ClassItemInfo.STATE_STP));
				// The wait is bounded at 10000 ms, so a kill that fails makes the test fail
				// instead of hanging.
				Assert.True(child.WaitForExit(10000));
			}
			// Once the process has exited, ending the same item again returns false.
			Assert.False(prc.changeItemState(item, ClassItemInfo.STATE_STP));
		}

		[Fact]
		public void servicesAreListedAndControlled()
		{
			ClassTypeSvc svc = new ClassTypeSvc(new CodeDebugFunc());
			// Start 2 with DelayedAutoStart 1 is expected to read back as delayed auto start, and
			// 3 and 4 as demand and disabled.
			setService("SvcDelayed", "Delayed Service", 2, 1);
			setService("SvcDemand", "Demand Service", 3, 0);
			setService("SvcDisabled", "Disabled Service", 4, 0);

			ClassItemInfo item = find(svc, "Delayed Service");
			Assert.Equal("Delayed Serviceの説明", item.getDescription());
			Assert.Equal(ClassItemInfo.SERVICE_DELAYED_AUTO_START, item.getStart());
			Assert.Equal(ClassItemInfo.SERVICE_DEMAND_START, find(svc, "Demand Service").getStart());
			Assert.Equal(ClassItemInfo.SERVICE_DISABLED, find(svc, "Disabled Service").getStart());

			item = find(svc, "Demand Service");
			Assert.Equal("停止", item.getStatusStr());
			// STATE_SLP toggles: the first call pauses the running service and the second resumes
			// it, before STATE_STP stops it.
			Assert.True(svc.changeItemState(item, ClassItemInfo.STATE_RUN));
			Assert.Equal("開始", item.getStatusStr());
			Assert.True(svc.changeItemState(item, ClassItemInfo.STATE_SLP));
			Assert.Equal("中断", item.getStatusStr());
			Assert.True(svc.changeItemState(item, ClassItemInfo.STATE_SLP));
			Assert.Equal("開始", item.getStatusStr());
			Assert.True(svc.changeItemState(item, ClassItemInfo.STATE_STP));
			Assert.Equal("停止", item.getStatusStr());
		}

		[Fact]
		public void serviceStartTypeIsChangedThroughSc()
		{
			ClassTypeSvc svc = new ClassTypeSvc(new CodeDebugFunc());
			setService("SvcChanged", "Changed Service", 4, 0);

			Assert.True(svc.changeItemStartType(find(svc, "Changed Service"), ClassItemInfo.SERVICE_DEMAND_START));
			Assert.Equal(ClassItemInfo.SERVICE_DEMAND_START, find(svc, "Changed Service").getStart());
			Assert.True(svc.changeItemStartType(find(svc, "Changed Service"), ClassItemInfo.SERVICE_DELAYED_AUTO_START));
			Assert.Equal(ClassItemInfo.SERVICE_DELAYED_AUTO_START, find(svc, "Changed Service").getStart());
		}

		[Fact]
		public void splitCommandTakesTheFileOutOfACommand()
		{
			// A quoted path containing a space, created on disk first, yields the bare path. An
			// unquoted path yields the text up to .exe without its arguments. A command with no
			// file found in it comes back unchanged.
			string file = Path.Combine(Path.GetTempPath(), "with space.exe");
			File.WriteAllText(file, "");

			Assert.Equal(file, CommonFunc.SplitCommand("\"" + file + "\" /a /b"));
			Assert.Equal(@"C:\Program Files\svc.exe", CommonFunc.SplitCommand(@"C:\Program Files\svc.exe -k net"));
			Assert.Equal("notepad /a", CommonFunc.SplitCommand("notepad /a"));
		}

		/// <summary>
		/// make testはANSIコードページがUTF-8でない環境(LC_ALL=C)で実行する
		/// </summary>
		[Fact]
		public void splitStrKeepsTextOutsideAscii()
		{
			// Non-ASCII text must survive the split even under a non-UTF-8 code page.
			Assert.Equal(new string[] { "名前", "値" }, CommonFunc.splitStr("名前,値", ","));
		}

		[Fact]
		public void runBatchCommandRunsTheCommandAsABatch()
		{
			// The batch's output comes back as lines, here exactly one.
			Assert.Equal(new string[] { "batch ran" }, CommonFunc.runBatchCommand("echo batch ran"));
		}
	}
}
