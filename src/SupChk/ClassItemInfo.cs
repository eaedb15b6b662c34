using System;
using System.Drawing;
using System.ServiceProcess;

namespace SupChk
{
	/// <summary>
	/// 該当の項目が保持する情報を扱うクラス
	/// </summary>
	internal class ClassItemInfo
	{
		/* 状態関連 */
		public const int	TYPE_NONE		= 0x00;			/* アイテムタイプ:なし */
		public const int	TYPE_SUP		= 0x01;			/* アイテムタイプ:スタートアップ */
		public const int	TYPE_PRC		= 0x02;			/* アイテムタイプ:プロセス */
		public const int	TYPE_SVC		= 0x03;			/* アイテムタイプ:サービス */
		public const int	STATE_NONE		= 0x00;			/* チェック状態:対象なし */
		public const int	STATE_ALL		= 0x01;			/* チェック状態:すべてのユーザー */
		public const int	STATE_USR		= 0x02;			/* チェック状態:カレントユーザー */
		public const int	STATE_REG		= 0x04;			/* チェック状態:レジストリ */
		public const int	STATE_FLD		= 0x08;			/* チェック状態:スタートアップフォルダ */
		public const int	STATE_ENB		= 0x10;			/* チェック状態:有効 */
		public const int	STATE_DIS		= 0x20;			/* チェック状態:無効 */
		public const int	STATE_RUN		= 0x100;		/* チェック状態:実行中 */
		public const int	STATE_SLP		= 0x200;		/* チェック状態:スリープ中 */
		public const int	STATE_STP		= 0x400;		/* チェック状態:停止中 */

		public const int	SERVICE_AUTO_START			= 0;	/* 自動サービスのスタートアップ状態 */
		public const int	SERVICE_DEMAND_START		= 1;	/* 手動サービスのスタートアップ状態 */
		public const int	SERVICE_DISABLED			= 2;	/* 無効のサービスのスタートアップ状態 */
		public const int	SERVICE_DELAYED_AUTO_START	= 3;	/* 遅延自動サービスのスタートアップ状態 */

		public const int	CHANGE_NONE						= 0x00;
		public const int	CHANGE_ADD						= 0x01;
		public const int	CHANGE_MOD						= 0x02;
		public const int	CHANGE_DEL						= 0x03;
		public const int	CHANGE_ADD_DIS					= 0x04;

		public const int	WM_SUPCHK_CONTROL	= NortaTra.CommonFunc.WM_USER + 128;

		public const int	CONTROL_NONE		= 0;			/* コントロール通知抑制 */
		public const int	CONTROL_EXIT		= 1;			/* 終了 */
		public const int	CONTROL_START		= 2;			/* サービス開始 */
		public const int	CONTROL_STOP		= 3;			/* サービス停止 */
		public const int	CONTROL_PAUSE		= 4;			/* サービス中断 */
		public const int	CONTROL_RESUME		= 5;			/* サービス再開 */

		/* メンバ */
		private int						myType;				/* 該当する対象のアイテムタイプ */
		private Icon					myIcon;				/* アイコン */
		private int						myStatus;			/* 該当アイテムの状態 */
		private int						myId;				/* プロセスID */
		private string					myName;				/* アイテム名 */
		private string					myKeyName;			/* キー名 */
		private string					myCommand;			/* コマンドライン */
		private string					myFilename;			/* 本来のファイルパス */
		private string					myDispFileName;		/* リンクファイルも含まれたファイルパス */
		private string					myCompany;			/* 製造業者 */
		private string					myDescription;		/* 説明 */
		private ServiceController		myService;			/* サービスクラス */
		private int						myStart;			/* サービスのスタートアップの状態 */
		private DateTime				myTime;				/* キー更新日、プロセスの開始日時 */
		private int						myChangeFlg;
		private int						myWow;

		public ClassItemInfo()
		{
			myType		= TYPE_NONE;
			myIcon		= SystemIcons.Application;
			myName		= "";
			myKeyName	= "";
			myStatus	= STATE_NONE;
			myId		= 0;
			myCommand	= "";
			myFilename	= "";
			myDispFileName = "";
			myCompany	= "";
			myDescription= "";
			myService	= null;
			myStart		= SERVICE_AUTO_START;
			myTime		= DateTime.MinValue;
			myChangeFlg	= CHANGE_NONE;
			myWow		= 0;
		}

		/// <summary>
		/// ステータスの詳細文字列を取得する。
		/// </summary>
		/// <returns>ステータスの詳細文字列</returns>
		public string getStatusStr()
		{
			string	strBuff = "";

			// Only startup entries and services get a status string; processes and unknown types
			// return an empty string.
			switch (myType) {
			case TYPE_SUP:
				if ((myStatus & STATE_ENB) == STATE_ENB) {
					strBuff = "有効";
				}
				else {
					strBuff = "無効";
				}
				break;
			case TYPE_SVC:
				// Services read their live state through getStatus, so the text follows the
				// service controller rather than the stored flags.
				if ((getStatus() & STATE_RUN) == STATE_RUN) {
					strBuff = "開始";
				}
				else if ((getStatus() & STATE_STP) == STATE_STP) {
					strBuff = "停止";
				}
				else {
					// Anything neither running nor stopped is a paused or continue/pause pending
					// service, shown as suspended.
					strBuff = "中断";
				}
				break;
			default:
				break;
			}

			return strBuff;
		}

		/// <summary>
		/// 項目による文字色を取得する。
		/// </summary>
		/// <returns></returns>
		public Color getStatusColor()
		{
			// Types other than startup and service keep the default window text colour.
			Color colorBuff = SystemColors.WindowText;

			switch (myType) {
			case TYPE_SUP:
				if ((myStatus & STATE_ENB) == STATE_ENB) {
					colorBuff = Color.DarkSlateBlue;
				}
				else {
					colorBuff = Color.DimGray;
				}
				break;
			case TYPE_SVC:
				if ((getStatus() & STATE_RUN) == STATE_RUN) {
					colorBuff = Color.DarkSlateBlue;
				}
				else if ((getStatus() & STATE_STP) == STATE_STP) {
					colorBuff = Color.DimGray;
				}
				else {
					// Green marks a paused or pending-pause service so it stands apart from
					// running and stopped ones.
					colorBuff = Color.ForestGreen;
				}
				break;
			default:
				break;
			}

			return colorBuff;
		}

		/// <summary>
		/// 警告判定を取得する。
		/// 　true:有 false:無
		/// </summary>
		/// <returns></returns>
		public bool checkCaution()
		{
			bool bRet = false;

			try
			{
				// A launcher whose display path contains "mshta" in any case, such as "MSHTA",
				// is flagged.
				if ( -1 != myDispFileName.IndexOf( "mshta", StringComparison.OrdinalIgnoreCase ) ) {
					bRet = true;
				}
			}
			catch ( Exception ex1 )
			{
				// If the display path is null, IndexOf throws and the item is treated as having no
				// warning.
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// アイテムタイプを設定する
		/// </summary>
		/// <param name="inType"></param>
		public void setType(int inType)
		{
			myType = inType;
		}

		/// <summary>
		/// アイテムタイプを取得する。
		/// </summary>
		/// <returns>該当項目のアイテムタイプ</returns>
		public	int getType()
		{
			return myType;
		}

		/// <summary>
		/// サービスを設定する
		/// </summary>
		/// <param name="inService"></param>
		public void setService(ServiceController inService)
		{
			myService = inService;
		}

		/// <summary>
		/// サービスを取得する
		/// </summary>
		/// <returns></returns>
		public	ServiceController getService()
		{
			return myService;
		}

		/// <summary>
		/// アイコンを設定する
		/// </summary>
		/// <param name="inIcon"></param>
		public void setIcon(Icon inIcon)
		{
			// A null icon falls back to the generic application icon, so getIcon never returns
			// null.
			if (inIcon == null) {
				myIcon = SystemIcons.Application;
				return;
			}
			myIcon = inIcon;
		}

		/// <summary>
		/// アイコンを取得する。
		/// </summary>
		/// <returns>該当項目のアイコン、nullの場合はアプリケーションアイコンを返す</returns>
		public Icon getIcon()
		{
			return myIcon;
		}

		/// <summary>
		/// 該当項目の状態を設定する。
		/// </summary>
		/// <param name="inStatus">該当項目の状態</param>
		public void setStatus(int inStatus)
		{
			myStatus = inStatus;
		}

		/// <summary>
		/// 該当項目の状態を取得する。
		/// </summary>
		/// <returns>該当状態</returns>
		public int getStatus()
		{
			int	returnStatus = STATE_NONE;

			/* チェック状態:サービス以外の時はメンバ変値を返す */

			if (myService == null) {
				// Without an attached service the stored flags are returned as set, which covers
				// startup entries and processes.
				return myStatus;
			}

			// Reading Status queries the service controller's cached state each time; pending
			// states are folded into the state they are heading toward.
			switch (myService.Status) {
			case ServiceControllerStatus.StartPending:
			case ServiceControllerStatus.Running:
				returnStatus = STATE_RUN;
				break;
			case ServiceControllerStatus.ContinuePending:
			case ServiceControllerStatus.PausePending:
			case ServiceControllerStatus.Paused:
				returnStatus = STATE_SLP;
				break;
			case ServiceControllerStatus.Stopped:
			case ServiceControllerStatus.StopPending:
				returnStatus = STATE_STP;
				break;
			default:
				// Any unrecognised status is reported as stopped so callers always get one of RUN,
				// SLP or STP.
				returnStatus = STATE_STP;
				break;
			}

			return returnStatus;
		}

		/// <summary>
		/// プロセスIDを設定する
		/// </summary>
		/// <param name="inId"></param>
		public void setId(int inId)
		{
			myId = inId;
		}

		/// <summary>
		/// プロセスIDを取得する
		/// </summary>
		/// <returns></returns>
		public	int getId()
		{
			return myId;
		}

		/// <summary>
		/// 開始方法を設定する
		/// </summary>
		/// <param name="inStart"></param>
		public void setStart(int inStart)
		{
			myStart = inStart;
		}

		/// <summary>
		/// 開始方法を取得する
		/// </summary>
		/// <returns></returns>
		public int getStart()
		{
			return myStart;
		}
		/// <summary>
		/// 対象のアイテム名を設定する。
		/// </summary>
		/// <param name="inName"></param>
		public void setName(string inName)
		{
			myName = inName;
		}

		/// <summary>
		/// 対象のアイテム名を取得する。
		/// </summary>
		/// <returns></returns>
		public string getName()
		{
			return myName;
		}

		/// <summary>
		/// キー名を設定する
		/// </summary>
		/// <param name="inKeyName"></param>
		public void setKeyName(string inKeyName)
		{
			myKeyName = inKeyName;
		}

		/// <summary>
		/// キー名を取得する
		/// </summary>
		/// <returns></returns>
		public string getKeyName()
		{
			return myKeyName;
		}

		/// <summary>
		/// コマンドラインを設定する
		/// </summary>
		/// <param name="inCommand"></param>
		public void setCommand(string inCommand)
		{
			myCommand = inCommand;
		}

		/// <summary>
		/// コマンドラインを取得する
		/// </summary>
		/// <returns></returns>
		public string getCommand()
		{
			return myCommand;
		}

		public void setDescription(string inDescription)
		{
			myDescription = inDescription;
		}

		public string getDescription()
		{
			return myDescription;
		}

		public void setFilename(string inFilename)
		{
			myFilename = inFilename;
			// The display path is reset to the real file path, and the publisher is refreshed from
			// it; call setDispFileName afterwards to show a link path instead.
			setDispFileName (inFilename);
		}

		public string getDispFileName() {
			return myDispFileName;
		}

		public void setDispFileName(string inLinkName) {
			System.Diagnostics.FileVersionInfo vi = null;

			myDispFileName = inLinkName;
			try {
				// The publisher is read from the file's version resource; a missing or unreadable
				// file leaves the publisher empty instead of failing.
				vi = System.Diagnostics.FileVersionInfo.GetVersionInfo( inLinkName );
				// CompanyName can be null when the file has no version resource, so getCompany may
				// return null.
				myCompany =	vi.CompanyName;
			} catch ( Exception ex1 ) {
				myCompany = "";
			}
		}

		/// <summary>
		/// 本来のファイルパスを取得する
		/// </summary>
		/// <returns></returns>
		public string getFilename()
		{
			return myFilename;
		}

		/// <summary>
		/// 製造業者名の取得
		/// </summary>
		/// <returns></returns>
		public string getCompany()
		{
			return myCompany;
		}

		/// <summary>
		/// キー更新日を設定する
		/// </summary>
		/// <param name="inTime"></param>
		public void setTime(DateTime inTime)
		{
			myTime = inTime;
		}

		/// <summary>
		/// キー更新日を取得する
		/// </summary>
		/// <returns></returns>
		public DateTime getTime()
		{
			return myTime;
		}

		/// <summary>
		/// 変更検出フラグを設定する
		/// </summary>
		/// <param name="inChangeFlg"></param>
		public void setChangeFlg(int inChangeFlg)
		{
			myChangeFlg = inChangeFlg;
		}

		/// <summary>
		/// 変更検出フラグを取得する
		/// </summary>
		/// <returns></returns>
		public int getChangeFlg()
		{
			return myChangeFlg;
		}

		/// <summary>
		/// ビットネスを設定する
		/// </summary>
		/// <param name="inWow"></param>
		public void setWow(int inWow)
		{
			myWow = inWow;
		}

		/// <summary>
		/// ビットネスを取得する
		/// </summary>
		/// <returns></returns>
		public int getWow()
		{
			return myWow;
		}
	}
}
