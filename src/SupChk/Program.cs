using System;
using System.Windows.Forms;

namespace SupChk
{
	/// <summary>
	/// アプリケーションの開始処理
	/// </summary>
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイント
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new FormMain());
		}
	}
}
