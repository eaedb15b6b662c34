using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;

namespace SupChk
{
	/// <summary>
	/// プロセスに関する変更等を取り扱うための処理
	/// </summary>
	class ClassTypePrc : InterfaceChecker
	{
		#region デバッグ処理
		/// <summary>
		/// デバッグ出力オブジェクト
		/// </summary>
		private NortaTra.CodeDebugFunc	myDebug;
		/// <summary>
		/// デバッグ出力処理
		/// </summary>
		/// <param name="line"></param>
		private void debugWrite(string line) {
			if (myDebug != null) {
				myDebug.AddLine ( line );
			}
		}
		/// <summary>
		/// デバッグ出力処理
		/// </summary>
		/// <param name="ex"></param>
		private void debugWrite(Exception ex) {
			if (myDebug != null) {
				myDebug.WriteLine ( ex );
			}
		}
		#endregion

		private ArrayList	myDebugLine = new ArrayList();



		public ClassTypePrc()
		{
		}

		/// <param name="objDebug"></param>
		public ClassTypePrc(NortaTra.CodeDebugFunc objDebug)
		{
			myDebug = objDebug;
		}

		/// <summary>
		/// プロセスの状態を取得する。
		/// </summary>
		/// <returns>プロセスの状態のArrayList</returns>
		public ArrayList getItemList()
		{
			ArrayList			arBuff		= new ArrayList();
			ClassItemInfo		objItem		= null;
			Process[]			proclist	= null;

			try {
				// The list is rebuilt from scratch on every call; nothing is kept between
				// refreshes.
				myDebugLine.Clear();
				debugWrite("---- ClassTypePrc.getItemList start ----");

				/* 全項目の収集 */
				proclist = Process.GetProcesses();
				for (int ii = 0; ii < proclist.Length; ii++) {
					objItem = new ClassItemInfo();
					objItem.setType(ClassItemInfo.TYPE_PRC);
					try {
						objItem.setName(proclist[ii].ProcessName);
					}
					catch (InvalidOperationException ) {
						// 一覧の取得中に終了したプロセスは載せない
						continue;
					}
					objItem.setId  (proclist[ii].Id);
					try {
						// The start time tells this process from a later one that is given the same
						// id after it exits.
						objItem.setTime(proclist[ii].StartTime);
					}
					catch (Exception ) {
						// 開けないプロセスは開始日時なしのまま載せる
					}
					try {
						// MainModule throws for processes this program cannot open, such as system
						// or other-bitness processes.
						objItem.setCommand(proclist[ii].MainModule.FileName);
					}
					catch (Exception ) {
						// The fallback StartInfo is empty for processes not started here, so such
						// items get an empty command and path.
						objItem.setCommand(proclist[ii].StartInfo.FileName);
					}
					// The file path, and with it the publisher lookup, is taken from the command
					// just chosen.
					objItem.setFilename(objItem.getCommand());
					arBuff.Add(objItem);
				}
				debugWrite("---- ClassTypePrc.getItemList end   ----");
			}
			catch ( Exception ex1 )
			{
				debugWrite(ex1);
				MessageBox.Show ( ex1.Message, "プロセスでException発生", MessageBoxButtons.OK, MessageBoxIcon.Error );
				ex1 = null;
			}
			finally
			{
				if (proclist != null) {
					for (int ii = 0; ii < proclist.Length; ii++) {
						// Every Process handle is released even if building the list failed part
						// way, since each holds an OS handle.
						proclist[ii].Close();
						proclist[ii].Dispose();
					}
				}
			}
			return arBuff;
		}

		/// <summary>
		/// メニュー:アイテムの状態変更
		/// </summary>
		/// <returns>true:成功 false:失敗</returns>
		public bool changeItemState(ClassItemInfo inInfo, int inState)
		{
			bool			blBuff = false;
			Process		proc = null;

			try {
				myDebugLine.Clear();
				debugWrite("---- ClassTypePrc.changeItemState start ----");

				debugWrite(inInfo.getName());

				try {
					// GetProcessById throws ArgumentException when the process has already exited,
					// which is reported as failure rather than an error box.
					proc = Process.GetProcessById(inInfo.getId());
				}
				catch (ArgumentException ) {
					proc = null;
				}
				// A start time other than the listed one means that the listed process has
				// exited and another process now holds its id.
				if (proc == null || proc.StartTime != inInfo.getTime()) {
					blBuff = false;
				}
				else {
					// Kill can throw for access denial or a process that exits meanwhile; that
					// lands in the outer handler, shows a message and returns false.
					proc.Kill();
					proc.Close();
					blBuff = true;
				}
				debugWrite("---- ClassTypePrc.changeItemState end   ----");
			}
			catch ( Exception ex1 )
			{
				debugWrite(ex1);
				MessageBox.Show ( ex1.Message, "プロセスでException発生", MessageBoxButtons.OK, MessageBoxIcon.Error );
				ex1 = null;
				blBuff = false;
			}
			finally
			{
				if (proc != null) {
					// Dispose runs in finally so the handle is freed whether Kill succeeded or
					// threw.
					proc.Dispose();
				}
			}
			return blBuff;
		}
	}
}
