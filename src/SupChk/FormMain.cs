/*
 * Builds the main window as a tab control with one detail list each for startup entries, processes
 * and services. Each list keeps its checker in Tag and has its own context menu of actions. A menu
 * action takes the ClassItemInfo stored in the selected row's Tag, calls the checker and then
 * rebuilds that whole list from getItemList, so rows are never edited in place. OnLoad fills every
 * tab when the form loads. The column headers given to addList and the sub-items appended in
 * fillList must stay in the same order for each item type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SupChk
{
	/// <summary>
	/// メイン画面:スタートアップ・プロセス・サービスの一覧と操作メニュー
	/// </summary>
	internal class FormMain : Form
	{
		/// <summary>
		/// スタートアップの種類の表示文字列(ClassItemInfo.SERVICE_xxxの順)
		/// </summary>
		private static readonly string[] START_NAME = { "自動", "手動", "無効", "自動 (遅延開始)" };

		private NortaTra.CodeDebugFunc	myDebug = new NortaTra.CodeDebugFunc();
		private InterfaceChecker		mySup;
		private InterfaceChecker		myPrc;
		/// <summary>
		/// Typed as ClassTypeSvc rather than InterfaceChecker because changeItemStartType is called
		/// on it, and the interface does not declare that method.
		/// </summary>
		private ClassTypeSvc			mySvc;
		private TabControl				myTab = new TabControl();

		public FormMain()
		{
			ListView list = null;
			ToolStripMenuItem menu = null;

			mySup = new ClassTypeSup(myDebug);
			myPrc = new ClassTypePrc(myDebug);
			mySvc = new ClassTypeSvc(myDebug);

			Text = "SupChk";
			Size = new Size(1000, 600);
			myTab.Dock = DockStyle.Fill;
			Controls.Add(myTab);

			list = addList("スタートアップ", mySup, new string[] { "名前", "状態", "コマンド", "ファイル", "製造元" });
			addMenu(list, list.ContextMenuStrip.Items, "有効にする", inInfo => mySup.changeItemState(inInfo, ClassItemInfo.STATE_ENB));
			addMenu(list, list.ContextMenuStrip.Items, "無効にする", inInfo => mySup.changeItemState(inInfo, ClassItemInfo.STATE_DIS));
			// Deletion passes state 0; the checker tests show this removes a startup-folder item
			// and drops it from the listing.
			addMenu(list, list.ContextMenuStrip.Items, "削除", inInfo => mySup.changeItemState(inInfo, 0));
			addRefresh(list);

			list = addList("プロセス", myPrc, new string[] { "名前", "状態", "PID", "コマンド", "ファイル", "製造元" });
			addMenu(list, list.ContextMenuStrip.Items, "プロセスを終了", inInfo => myPrc.changeItemState(inInfo, ClassItemInfo.STATE_STP));
			addRefresh(list);

			list = addList("サービス", mySvc, new string[] { "名前", "状態", "スタートアップの種類", "コマンド", "ファイル", "製造元", "説明" });
			addMenu(list, list.ContextMenuStrip.Items, "開始", inInfo => mySvc.changeItemState(inInfo, ClassItemInfo.STATE_RUN));
			addMenu(list, list.ContextMenuStrip.Items, "停止", inInfo => mySvc.changeItemState(inInfo, ClassItemInfo.STATE_STP));
			addMenu(list, list.ContextMenuStrip.Items, "一時停止/再開", inInfo => mySvc.changeItemState(inInfo, ClassItemInfo.STATE_SLP));
			menu = new ToolStripMenuItem("スタートアップの種類");
			list.ContextMenuStrip.Items.Add(menu);
			for (int ii = 0; ii < START_NAME.Length; ii++) {
				// The loop index is copied because every lambda would otherwise share one for-loop
				// variable and see its final value, 4, which is past the end of START_NAME. The
				// index doubles as the start-type code, so START_NAME must stay in SERVICE_xxx
				// order.
				int startType = ii;
				addMenu(list, menu.DropDownItems, START_NAME[ii], inInfo => mySvc.changeItemStartType(inInfo, startType));
			}
			addRefresh(list);
		}

		/// <summary>
		/// 画面表示時に全ての一覧を読み込む
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (TabPage page in myTab.TabPages) {
				// addList puts exactly one ListView on each page, so Controls[0] is that list;
				// placing another control first would break this cast.
				fillList((ListView)page.Controls[0]);
			}
		}

		/// <summary>
		/// タブと一覧を追加する。一覧のTagにチェッカーを保持する。
		/// </summary>
		private ListView addList(string inTitle, InterfaceChecker inChecker, string[] inColumns)
		{
			TabPage page = new TabPage(inTitle);
			ListView list = new ListView();

			list.View = View.Details;
			list.FullRowSelect = true;
			list.MultiSelect = false;
			list.Dock = DockStyle.Fill;
			// fillList finds the data source through this Tag, so no separate map from list to
			// checker is needed.
			list.Tag = inChecker;
			list.ContextMenuStrip = new ContextMenuStrip();
			foreach (string column in inColumns) {
				list.Columns.Add(column, 150);
			}
			page.Controls.Add(list);
			myTab.TabPages.Add(page);
			return list;
		}

		/// <summary>
		/// 選択行に対して処理を行い、一覧を読み直すメニュー項目を追加する。
		/// </summary>
		private void addMenu(ListView inList, ToolStripItemCollection inItems, string inText, Func<ClassItemInfo, bool> inAction)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem(inText);

			// With no row selected, a click does nothing. The action's bool result is ignored and
			// the list is reloaded anyway, so a failed change simply shows the unchanged state.
			menu.Click += delegate {
				if (inList.SelectedItems.Count > 0) {
					inAction((ClassItemInfo)inList.SelectedItems[0].Tag);
					fillList(inList);
				}
			};
			inItems.Add(menu);
		}

		/// <summary>
		/// 最新の情報に更新(F5)メニュー項目を追加する。
		/// </summary>
		private void addRefresh(ListView inList)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem("最新の情報に更新");

			menu.ShortcutKeys = Keys.F5;
			menu.Click += delegate { fillList(inList); };
			inList.ContextMenuStrip.Items.Add(menu);
		}

		/// <summary>
		/// チェッカーから一覧を読み直して表示する。
		/// </summary>
		private void fillList(ListView inList)
		{
			ListViewItem row = null;

			// Clear runs before the rows are re-added, so a refresh replaces the rows instead of
			// appending to them; BeginUpdate holds off redrawing until EndUpdate.
			inList.BeginUpdate();
			inList.Items.Clear();
			foreach (ClassItemInfo info in ((InterfaceChecker)inList.Tag).getItemList()) {
				row = new ListViewItem(info.getName());
				row.Tag = info;
				row.SubItems.Add(info.getStatusStr());
				// Process rows insert PID after the status column. Service rows insert the start
				// type there and add the description last, giving seven cells that match the seven
				// service headers.
				if (info.getType() == ClassItemInfo.TYPE_PRC) {
					row.SubItems.Add(info.getId().ToString());
				}
				if (info.getType() == ClassItemInfo.TYPE_SVC) {
					// getStart is used directly as an index, so it must lie from 0 to 3.
					row.SubItems.Add(START_NAME[info.getStart()]);
				}
				row.SubItems.Add(info.getCommand());
				row.SubItems.Add(info.getDispFileName());
				row.SubItems.Add(info.getCompany());
				if (info.getType() == ClassItemInfo.TYPE_SVC) {
					row.SubItems.Add(info.getDescription());
				}
				row.ForeColor = info.getStatusColor();
				if (info.checkCaution()) {
					row.BackColor = Color.Yellow;
				}
				inList.Items.Add(row);
			}
			inList.EndUpdate();
		}
	}
}
