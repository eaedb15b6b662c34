using System;
using System.Collections;

namespace SupChk
{
	/// <summary>
	/// スタートアップ・プロセス・サービスの各チェッカーが実装する共通インターフェース
	/// </summary>
	internal interface InterfaceChecker
	{
		/// <summary>
		/// 項目の一覧を取得する。
		/// </summary>
		/// <returns>ClassItemInfoのArrayList</returns>
		ArrayList getItemList();

		/// <summary>
		/// 項目の状態を変更する。
		/// </summary>
		/// <returns>true:成功 false:失敗</returns>
		bool changeItemState(ClassItemInfo inInfo, int inState);
	}
}
