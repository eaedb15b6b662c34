using System;

namespace NortaTra
{
	/// <summary>
	/// デバッグ出力処理(標準出力へ書き出す)
	/// </summary>
	internal class CodeDebugFunc
	{
		/// <summary>
		/// 一行を出力する。
		/// </summary>
		/// <param name="inLine"></param>
		public void AddLine(string inLine)
		{
			Console.WriteLine(inLine);
		}

		/// <summary>
		/// 例外の内容を出力する。
		/// </summary>
		/// <param name="inEx"></param>
		public void WriteLine(Exception inEx)
		{
			Console.WriteLine(inEx.ToString());
		}
	}
}
