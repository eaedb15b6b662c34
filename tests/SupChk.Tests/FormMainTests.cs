/*
 * Plants a Run entry, shows the form so that OnLoad fills the lists, selects that row on the first
 * tab and clicks the disable item. It then looks the row up again, because fillList rebuilt every
 * row.
 */
using System.Windows.Forms;
using Xunit;

namespace SupChk.Tests
{
	/// <summary>
	/// メイン画面の一覧とメニュー
	/// </summary>
	public class FormMainTests
	{
		private static ListViewItem findRow(ListView inList, string inName)
		{
			foreach (ListViewItem row in inList.Items) {
				if (row.Text == inName) {
					return row;
				}
			}
			return null;
		}

		[Fact]
		public void startupTabListsAndDisablesTheSelectedRow()
		{
			CheckerTests.setRunValue("form-item", "/bin/true --form");
			using (FormMain form = new FormMain()) {
				form.Show();
				ListView list = (ListView)((TabControl)form.Controls[0]).TabPages[0].Controls[0];
				Assert.Equal("有効", findRow(list, "form-item").SubItems[1].Text);

				findRow(list, "form-item").Selected = true;
				foreach (ToolStripItem menu in list.ContextMenuStrip.Items) {
					if (menu.Text == "無効にする") {
						menu.PerformClick();
					}
				}
				Assert.Equal("無効", findRow(list, "form-item").SubItems[1].Text);
			}
		}
	}
}
