/*
 * Wraps Win32 calls and turns command strings into executable paths. SplitCommand and
 * SplitCommand2 cut the program part out of a command that may hold quotes, environment variables
 * and arguments. SplitCommand2 passes a drive-qualified or PATHEXT-matched name to GetFullName,
 * which tries the Windows folder, System32 and each Path entry through GetFullNameAddonExt, where
 * PATHEXT extensions and .hta are appended. runBatchCommand writes a command to a temporary .bat
 * file and runs it through runCommand, which returns the shell's output lines. All members are
 * static and share no state, so calls need no particular order.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Security.Principal;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.FileIO;

namespace NortaTra
{
	/// <summary>
	/// Holds no instance fields; the extern declarations below bind directly to user32, shell32 and
	/// kernel32 exports of the same names.
	/// </summary>
	internal class CommonFunc
	{
		/// <summary>
		/// 外部(API)関数定義
		/// </summary>
		//ウィンドウを探す。
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow(string lpClassName,
			string lpWindowName);
		//ウィンドウが表示されているか調べる
		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hWnd);
		//ウィンドウを最前面に持ってくる
		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);
		//ウィンドウを表示する、または非表示にする
		[DllImport("user32.dll")]
		public static extern int ShowWindow(IntPtr handle, int command);
		//メッセージを送る
		[DllImport("User32.dll")]
		public static extern int SendMessage(
			IntPtr hWnd,    // 返事をほしいウィンドウのハンドル
			int Msg, // 送りたいメッセージ
			int wParam,      // 送りたいメッセージの固有のパラメータ１
			int lParam       // 送りたいメッセージの固有のパラメータ２
			);
		/// <summary>
		/// Base of the Win32 range for application-defined window messages; such messages are
		/// conventionally numbered upward from it.
		/// </summary>
		public const int WM_USER = 0x0400;

		#region システムフォルダ取得
		/// <summary>
		/// Returns an HRESULT that is 0 on success and writes the folder path into pszPath; the
		/// wrappers below pass a 256-character buffer and no owner window or user token.
		/// </summary>
		[DllImport("shell32.dll")]
		private static extern int SHGetFolderPath(
			IntPtr hwndOwner,
			int nFolder,
			IntPtr hToken,
			uint dwFlags,
			StringBuilder pszPath);

		/// <summary>
		/// Passed as dwFlags to get the folder's current location rather than its default one.
		/// </summary>
		public const uint SHGFP_TYPE_CURRENT = 0;

		/// <summary>
		/// Folder ids for SHGetFolderPath's nFolder argument; within this class only CSIDL_WINDOWS
		/// is passed, by GetFullName.
		/// </summary>
		public const int CSIDL_DESKTOP = 0;
		public const int CSIDL_INTERNET = 1;
		public const int CSIDL_PROGRAMS = 2;
		public const int CSIDL_CONTROLS = 3;
		public const int CSIDL_PRINTERS = 4;
		public const int CSIDL_PERSONAL = 5;
		public const int CSIDL_FAVORITES = 6;
		public const int CSIDL_STARTUP = 7;
		public const int CSIDL_RECENT = 8;
		public const int CSIDL_SENDTO = 9;
		public const int CSIDL_BITBUCKET = 10;
		public const int CSIDL_STARTMENU = 11;
		public const int CSIDL_MYMUSIC = 13;
		public const int CSIDL_DESKTOPDIRECTORY = 16;
		public const int CSIDL_DRIVES = 17;
		public const int CSIDL_NETWORK = 18;
		public const int CSIDL_NETHOOD = 19;
		public const int CSIDL_FONTS = 20;
		public const int CSIDL_TEMPLATES = 21;
		public const int CSIDL_COMMON_STARTMENU = 22;
		public const int CSIDL_COMMON_PROGRAMS = 23;
		public const int CSIDL_COMMON_STARTUP = 24;
		public const int CSIDL_COMMON_DESKTOPDIRECTORY = 25;
		public const int CSIDL_APPDATA = 26;
		public const int CSIDL_PRINTHOOD = 27;
		public const int CSIDL_LOCAL_APPDATA = 28;
		public const int CSIDL_ALTSTARTUP = 29;
		public const int CSIDL_COMMON_ALTSTARTUP = 30;
		public const int CSIDL_COMMON_FAVORITES = 31;
		public const int CSIDL_INTERNET_CACHE = 32;
		public const int CSIDL_COOKIES = 33;
		public const int CSIDL_HISTORY = 34;
		public const int CSIDL_COMMON_APPDATA = 35;
		public const int CSIDL_WINDOWS = 36;
		public const int CSIDL_SYSTEM = 37;
		public const int CSIDL_PROGRAM_FILES = 38;
		public const int CSIDL_MYPICTURES = 39;
		public const int CSIDL_PROFILE = 40;
		public const int CSIDL_PROGRAM_FILES_COMMON = 43;
		public const int CSIDL_COMMON_TEMPLATES = 45;
		public const int CSIDL_COMMON_DOCUMENTS = 46;
		public const int CSIDL_COMMON_ADMINTOOLS = 47;
		public const int CSIDL_ADMINTOOLS = 48;
		#endregion

		#region Windowsフォルダ取得
		/// <summary>
		/// Returns the number of characters copied without the terminating null, or 0 on failure,
		/// and the wrappers keep exactly that many characters.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "GetWindowsDirectory", CharSet = CharSet.Auto)]
		private static extern uint GetWindowsDirectory(
			StringBuilder buffer, // 取得ディレクトリを受け取る変数のポインタ
			uint length);  // lpBufferの文字列の長さ
		[DllImport("kernel32", EntryPoint = "GetSystemDirectory", CharSet = CharSet.Auto)]
		private static extern uint GetSystemDirectory(
			StringBuilder buffer, // 取得ディレクトリを受け取る変数のポインタ
			uint length);  // lpBufferの文字列の長さ

		/// <summary>
		/// A failed call returns 0, so the result is then an empty string rather than null.
		/// </summary>
		public static string GetWindowsDirectory()
		{
			// The 260-character buffer is MAX_PATH; the API returns the number of characters
			// written, which are the ones kept.
			StringBuilder buffer = new StringBuilder(260);
			uint ret = GetWindowsDirectory(buffer, 260);
			return buffer.ToString(0, (int)ret);
		}
		/// <summary>
		/// Works like GetWindowsDirectory but for the system folder, with the same 260-character
		/// buffer and an empty string on failure.
		/// </summary>
		public static string GetSystemDirectory()
		{
			StringBuilder buffer = new StringBuilder(260);
			uint ret = GetSystemDirectory(buffer, 260);
			return buffer.ToString(0, (int)ret);
		}
		#endregion


		/// <summary>
		/// 文字列分解処理
		/// </summary>
		/// <param name="inValue">分解対象の文字列</param>
		/// <param name="inDelimiter">区切り文字</param>
		/// <returns></returns>
		public static string[] splitStr(string inValue, string inDelimiter)
		{
			// Splits one delimited line, honouring double-quoted fields, and returns null only
			// when both the parser and the plain split fallback throw.
			string[] temp = null;
			TextFieldParser parser = null;
			MemoryStream mStrm = null;
			try
			{
				// CRLF is appended so the parser sees one complete record; ReadFields reads only
				// that first record, so text after an unquoted line break in inValue is not
				// returned.
				mStrm = new MemoryStream(Encoding.UTF8.GetBytes(inValue + "\r\n"));
				mStrm.Position = 0;
				parser = new TextFieldParser(mStrm);//Microsoft.VisualBasic.dllにある名前空間
				parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
				parser.SetDelimiters(new string[] { inDelimiter });
				// With quotes honoured, splitStr("a,\"b,c\",d", ",") gives a, b,c and d, with the
				// enclosing quotes removed.
				parser.HasFieldsEnclosedInQuotes = true;
				temp = parser.ReadFields();
			}
			catch (Exception)
			{
				// Reached when parsing throws, for example on an unclosed quote; this plain split
				// ignores quotes and drops empty fields, so "a,,b" gives two items here where the
				// parser gives three.
				try
				{
					temp = inValue.Split(new string[] { inDelimiter }, StringSplitOptions.RemoveEmptyEntries);
				}
				catch (Exception)
				{
					temp = null;
				}
			}
			finally
			{
				parser.Close();
				parser = null;
				mStrm.Close();
				mStrm = null;
			}
			return (temp);
		}

		/// <summary>command line分解処理(1st)
		/// </summary>
		/// <param name="strSrc">分解対象の文字列</param>
		/// <returns>ファイルフルパス</returns>
		public static string SplitCommand2(string strSrc)
		{
			// Cuts the executable part out of a command line and resolves it. A leading quoted
			// segment is taken as the path, an unquoted path with spaces is rebuilt by testing
			// each folder, and a drive-qualified or PATHEXT-matched name goes to GetFullName. An
			// empty input returns null, and an input that matches none of these cases is returned
			// expanded but otherwise unchanged.
			string strRet = null;
			string strPathExt = null;
			string strWk = null;
			string[] strExt = null;
			string[] strWkPath = null;
			int inPos = 0;

			try
			{
				if (strSrc.Length > 0)
				{
					// Environment variables are expanded before any test, so with SystemRoot set
					// to C:\Windows, "%SystemRoot%\notepad.exe /a" is handled as
					// "C:\Windows\notepad.exe /a".
					strWk = System.Environment.ExpandEnvironmentVariables(strSrc).Trim();

					//実行ファイルのパス部分だけを取りだす
					if (strWk[0] == '\"')
					{
						// "で始まっている場合

						if (strSrc.Length > 1)
						{
							// 指定がある場合
							inPos = strWk.IndexOf("\"", 1) - 1;
							// inPos is the length of the text inside the first quotes; 0 means an
							// empty pair and less than 0 no closing quote.
							if (inPos >= 0)
							{
								// 二つ目の"が見つかった
								strWk = strWk.Substring(1, inPos);

								if (strWk.Trim().Length == 0)
								{
									// 二つ目の"までの指定がない場合
									// --> Ex: ""C:\データ\program"...
									// ""は無視して検索する
									strWk = System.Environment.ExpandEnvironmentVariables(strSrc);
									// IndexOf from 1 finds the empty pair's closing quote at index
									// 1, so inPos is 2 and the text from there up to the next
									// quote is kept; with no further quote, strWk stays the whole
									// expanded input.
									inPos = strWk.IndexOf("\"", 1) + 1;
									if (strWk.IndexOf("\"", inPos) > 0)
									{
										// 二つ目の"が見つかった
										strWk = strWk.Substring(inPos, strWk.IndexOf("\"", inPos) - inPos);
									}
								}
							}
						}
					}
					else
					{
						// "で始まっていない場合

						// "がない場合は、"を補完してみる
						inPos = strWk.IndexOf(" ");
						// The rebuild runs only when a space is followed later by a backslash.
						// Parts are rejoined one by one, and a part with a space is kept only
						// while the folder built so far plus that part exists; otherwise the loop
						// stops and later parts are dropped. Example: C:\My Tools\app.exe splits
						// into C:, My Tools and app.exe, and if C:\My Tools exists the same path
						// is rebuilt.
						if (inPos > 0 &&
							strWk.IndexOf("\\", inPos) > inPos)
						{
							// "で囲まれてない、空白を含んだパスだったかもしれないので、補完してみる
							strWkPath = strWk.Split(new char[] { '\\' });
							strWk = "";
							for (int i = 0; i < strWkPath.Length; i++)
							{
								if (strWkPath[i].IndexOf(" ") < 0)
								{
									// " "を含んでない部分はそのままくっつける
									if (strWk.Length > 0) strWk += "\\";
									strWk += strWkPath[i];
								}
								else
								{
									// " "を含んでたら、そのパスは存在するかチェック
									if (!System.IO.Directory.Exists(strWk + "\\" + strWkPath[i]))
									{
										// パスが存在しない場合自分がこの形に整えた以上
										// 探す価値ないから。
										break;
									}
									else
									{
										// パスが存在した場合は、そのままくっつけてしまう
										strWk = strWk + "\\" + strWkPath[i];
									}
								}
							}
						}
					}

					// ドライブ名がある場合は、そのファイルで処理して終了する
					if (strWk.IndexOf(":\\") > 0)
					{
						// The outer test put ":\" at index 1 or later, so IndexOf(":\\") - 1 is
						// never negative. A space before the drive colon keeps only the text
						// before that space; otherwise the text from the drive letter on is kept.
						if (strWk.IndexOf(" ") > 0)
						{
							if (strWk.IndexOf(" ") < strWk.IndexOf(":\\"))
								strWk = strWk.Substring(0, strWk.IndexOf(" "));
							else
								strWk = strWk.Substring(strWk.IndexOf(":\\") - 1);
						}
						else
						{
							// Without a space, only the text before the drive letter is dropped,
							// e.g. "/C:\a.exe" becomes "C:\a.exe".
							strWk = strWk.Substring(strWk.IndexOf(":\\") - 1);
						}

						// GetFullName hands back its input when no file is found, so this branch
						// does not return null.
						strRet = GetFullName(strWk);

						return (strRet);
					}

					// ドライブ名がなく、半角スペースを含んでいる場合は、拡張子を考慮して取り出してみる
					inPos = strWk.IndexOf(" ");
					if (inPos > 0)
					{
						// Only the text before the first space is tested. It is lowercased and
						// accepted as soon as any PATHEXT entry occurs in it past index 0, so
						// "Notepad.exe /p" yields "notepad.exe" through .EXE. An empty entry from
						// a trailing ';' matches at index 0 and is skipped by the > 0 test.
						strPathExt = System.Environment.GetEnvironmentVariable("PATHEXT");
						if (strPathExt != null && strPathExt.Trim().Length > 0)
						{
							strExt = strPathExt.Trim().Split(new char[] { ';' });

							strPathExt = strWk.Substring(0, inPos).ToLower();

							for (int i = 0; i < strExt.Length; i++)
							{
								if (strPathExt.IndexOf(strExt[i].ToLower()) > 0)
								{
									strRet = GetFullName(strPathExt);

									break;
								}
							}
						}
					}

					// 検索結果が見つからないとき
					if (strRet == null)
						strRet = System.Environment.ExpandEnvironmentVariables(strSrc);
				}
			}
			catch (Exception e)
			{
				throw e;
			}

			return(strRet);
		}

		/// <summary>command line分解処理
		/// </summary>
		/// <param name="strSrc">分解対象の文字列</param>
		/// <returns>ファイルフルパス</returns>
		public static string SplitCommand(string strSrc)
		{
			// Resolves a command string to a file path by trying three steps in order: the raw
			// string as an existing file, the text inside a leading quote pair, and, for a
			// drive-letter path, a walk over its backslash parts. An empty string returns null. A
			// null string throws. When no step finds a path, the expanded string is returned.
			string strRet = null;
			string[] strTmp = null;
			string strWk = null;
			string strExt = null;
			int inPos = 0;
			int inPos2 = 0;
			int inDrv = 0;

			try
			{
				if( strSrc.Length == 0 )
				{
					// レングスが０の場合
					return null;
				}

				// This test uses the raw string, so names containing environment variables are
				// found only after the expansion below.
				if (System.IO.File.Exists(strSrc))
				{
					// ファイル名が指定されていた場合
					return strSrc;
				}

				// 環境変数による文字列置き換えをする
				strWk = System.Environment.ExpandEnvironmentVariables(strSrc);

				// 最初がダブルクォテーション文字の場合は、そこから次のダブルクォテーションまでを実行ファイル名とみなす
				inPos = strWk.IndexOf("\"");
				if( inPos == 0 )
				{
					// The text between the first two quotes is taken as the file name; without a
					// closing quote, the rest of the text is.
					inPos = strWk.IndexOf("\"",1);
					strWk = strWk.Substring(1,(inPos > 0 ? inPos : strWk.Length)-1);
					// If the quoted name is not a file, strWk keeps it, without quotes or
					// arguments, for the drive-letter walk below.
					if (System.IO.File.Exists(strWk))
					{
						return strWk;
					}
				}

				// ドライブ文字を探す
				inDrv = strWk.IndexOf(":");
				// The walk runs only for a colon at index 1, as in C:\...; strRet starts as the
				// drive part and grows by one backslash part while each prefix is a folder.
				if( inDrv == 1 )
				{
					strTmp = strWk.Split(new char[] {'\\'});
					strRet = strTmp[0];
					for (int i=1; i<strTmp.Length; i++)
					{
						if (!System.IO.Directory.Exists( strRet + "\\" + strTmp[i] ))
						{
							if (System.IO.File.Exists( strRet + "\\" + strTmp[i] ))
							{
								// あればそれで終了する
								return strRet + "\\" + strTmp[i];
							}

							// スペースが含まれている場合は、拡張子文字( . )をチェックする
							inPos = strTmp[i].IndexOf(" ");
							if( inPos > 0 )
							{
								inPos2 = strTmp[i].IndexOf( "." );
								// A part with a space and a dot before that space is read as name,
								// extension and arguments, and is cut at the space. Example:
								// C:\Tools\app.exe /q splits into C:, Tools and "app.exe /q".
								// C:\Tools is a folder and the last part is neither folder nor
								// file, so C:\Tools\app.exe is returned.
								if( inPos2 > 0 && inPos2 < inPos )
								{
									// ファイル名＋拡張子＋引数という形をしている
									strExt = strTmp[i].Substring(0,inPos);
									strRet = strRet + "\\" + strExt;
									if (System.IO.File.Exists(strRet))
									{
										// 拡張子までの切り取りに成功すればそれで終了する
										return strRet;
									}
									else
									{
										// なくてもこれが処理対象と推測して終了とする
										return strRet;
									}
								}
							}
						}

						// Parts that match none of the tests are still appended, so a walk with no
						// early return rebuilds the whole expanded string.
						strRet = strRet + "\\" + strTmp[i];
					}
				}

				// strRet is still null when there is no drive letter at index 1, and then the
				// expanded string is returned.
				if( strRet == null ) strRet = strWk;
			}
			catch (Exception e)
			{
				throw e;
			}

			return(strRet);
		}

		/// <summary>システムフォルダパス取得処理
		/// </summary>
		/// <param name="csid">欲しい情報のID</param>
		/// <param name="dwFlags">フラグ</param>
		/// <returns></returns>
		public static string GetSHFolderPath(int csid, uint dwFlags)
		{
			// Returns the path for a CSIDL id, or null when SHGetFolderPath returns a non-zero
			// HRESULT; the call asks for the current location through SHGFP_TYPE_CURRENT.
			StringBuilder buf = null;

			// StringBuilderのインスタンス化
			/* 使用するパス格納オブジェクト */
			buf = new StringBuilder(256);

			if (SHGetFolderPath(IntPtr.Zero, csid, IntPtr.Zero, SHGFP_TYPE_CURRENT, buf) == 0)
			{
				return (buf.ToString());
			}

			return (null);
		}

		/// <summary>実行ファイルのフルネーム(パスおよび拡張子)検索処理
		/// </summary>
		/// <param name="strSrc">検索したいファイルの文字列</param>
		/// <returns></returns>
		public static string GetFullName(string strSrc)
		{
			// Searches for an executable. An existing path is returned as is, and a name with a
			// drive is tried only through GetFullNameAddonExt. A bare name is tried under the
			// Windows folder, then its System32 subfolder, then each Path entry in order. The
			// first existing file wins; with none, the input is returned unchanged.
			string strFileName = null;
			string strWinPath = null;
			string strWk = null;
			string[] strTmp; 

			try
			{
				// だめもとで探してみる strSrcは実行可能ファイルであることは決定
				if (System.IO.File.Exists(strSrc))
				{
					return (strSrc);
				}

				// フルパスの場合、ドライブレターがわかってる場合は、それが正解
				if( strSrc.IndexOf(":\\") > 0 )
				{
					strWk = GetFullNameAddonExt("",strSrc);
					if (System.IO.File.Exists(strWk))
					{
						return (strWk);
					}
				}
				else
				{
					// windowsフォルダを検索する
					strWinPath = GetSHFolderPath(CSIDL_WINDOWS, SHGFP_TYPE_CURRENT);
					// If the folder lookup failed, strWinPath is null and the candidate starts
					// with a bare backslash, a path from the current drive's root.
					strWk = GetFullNameAddonExt(strWinPath + "\\",strSrc);
					if (System.IO.File.Exists(strWk))
					{
						return (strWk);
					}

					// system32を検索する
					strWk = GetFullNameAddonExt(strWinPath + "\\System32\\",strSrc);
					if (System.IO.File.Exists(strWk))
					{
						return (strWk);
					}

					
					// 環境変数でPathを検索する
					strFileName = System.Environment.GetEnvironmentVariable("Path");

					if (strFileName != null && strFileName.Trim().Length > 0)
					{
						strFileName = strFileName.Trim();
						strTmp = strFileName.Split(new char[] {';'});
						for (int i=0; i<strTmp.Length; i++)
						{
							strFileName = strTmp[i];
							// Empty entries, from ";;" or a trailing ';', get no separator, so the
							// name is then tried relative to the current folder.
							if (strFileName.Length-1 >= 0 &&
								strFileName[strFileName.Length-1] != '\\') 
							{
								// パスが\で終わっていない場合、\を足す。
								strFileName = strFileName + "\\";
							}

							strWk = GetFullNameAddonExt(strFileName,strSrc);
							if (System.IO.File.Exists(strWk))
							{
								return (strWk);
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return (strSrc);
		}

		/// <summary>パスおよび拡張子付きフルパスファイル名生成処理
		/// </summary>
		/// <param name="strPath">パス</param>
		/// <param name="strFile">ファイル名文字列</param>
		/// <returns></returns>
		public static string GetFullNameAddonExt(string strPath,string strFile)
		{
			// Returns strPath+strFile if it exists. When strFile has no extension, it tries each
			// lowercased PATHEXT extension in order and then .hta, returning the first that
			// exists. Example: "C:\Windows\System32\" and "notepad" with PATHEXT ".COM;.EXE" try
			// notepad, notepad.com, then notepad.exe. With no match, or when strFile already has
			// an extension, the plain concatenation is returned.
			string strExt = null;
			string strTmp = null;
			string[] strTmpArry = null;

			// だめもとで探してみる strFileは完全なファイル文字列の状態
			try
			{
				// 環境変数のPATHEXTを見て拡張子を決める
				strTmp = System.Environment.GetEnvironmentVariable("PATHEXT");
				if (strTmp == null || strTmp.Trim().Length == 0)
				{
					strTmp = null;
				}
				else
				{
					strTmp = strTmp.Trim().ToLower();
					strTmpArry = strTmp.Split(new char[] {';'});
				}

				if (System.IO.File.Exists(strPath+strFile))
				{
					// ファイルが存在した場合はそれが答え
					return (strPath+strFile);
				}
				else
				{
					// ない場合は拡張子を足して探す
					strExt = System.IO.Path.GetExtension( strFile );
					if (strExt.Length == 0)
					{
						if (strTmpArry != null)
						{
							for (int i=0; i<strTmpArry.Length; i++)
							{
								// Extensions are tried in PATHEXT order, so with .COM listed
								// before .EXE, name.com beats name.exe in the same folder.
								if (System.IO.File.Exists(strPath+strFile+strTmpArry[i]))
								{
									return (strPath+strFile+strTmpArry[i]);
								}
							}
						}

						if (System.IO.File.Exists(strPath+strFile+".hta"))
						{
							return (strPath+strFile+".hta");
						}
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}

			return ( strPath+strFile );
		}


		/// <summary>InterfaceDataTable用のコマンド文字列から実際のファイルパスを取得する
		/// </summary>
		/// <param name="inCommand">コマンド文字列</param>
		/// <returns></returns>
		public static string getFilenameFromCommand(string inCommand)
		{
			// Uses SplitCommand, so the path is not searched for in the Windows folder or on Path;
			// an empty command gives null.
			return ( CommonFunc.SplitCommand( inCommand ) );
		}

		/// <summary>
		/// 使用システムフォルダ取得
		/// </summary>
		/// <param name="csid">欲しい情報のID</param>
		/// <param name="dwFlags">フラグ</param>
		/// <returns></returns>
		public static string getSHFolderPath( int csid, uint dwFlags )
		{
			// Makes the same SHGetFolderPath call as GetSHFolderPath: the path on success, null on
			// a non-zero result.
			StringBuilder buf = null;

			// StringBuilderのインスタンス化
			/* 使用するパス格納オブジェクト */
			buf = new StringBuilder(256);

			if (SHGetFolderPath(IntPtr.Zero, csid, IntPtr.Zero, SHGFP_TYPE_CURRENT, buf) == 0)
			{
				return (buf.ToString());
			}
			return ( null );
		}


		/// <summary>管理者マーク表示判定
		/// </summary>
		/// <returns></returns>
		public static bool isAdministrator()
		{
			// The policy makes Thread.CurrentPrincipal a WindowsPrincipal for the current Windows
			// identity, which the cast below needs; the setting applies to the whole application
			// domain.
			Thread.GetDomain().SetPrincipalPolicy(
				PrincipalPolicy.WindowsPrincipal);
			WindowsPrincipal wp = (WindowsPrincipal)Thread.CurrentPrincipal;
			// The role test uses the process token, so under UAC an administrator running without
			// elevation gets false.
			return (wp.IsInRole(WindowsBuiltInRole.Administrator));
		}


		/// <summary>
		/// バッチ実行処理
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public static string[] runBatchCommand(string command)
		{
			String strTemp = null;
			StreamWriter sw = null;
			try
			{
				// The command is written to a new .bat file in the temp folder, since cmd runs a
				// file as a batch script only by its .bat or .cmd extension.
				strTemp = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + ".bat");
				sw = System.IO.File.CreateText(strTemp);
				sw.WriteLine(command);
				sw.Flush();

				// runCommand waits for the shell to exit before returning, so the shell no longer
				// uses the file when finally deletes it.
				return (runCommand(strTemp));
			}
			catch (Exception )
			{
				// Any failure while writing the file gives null instead of an exception.
				return (null);
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
					sw.Dispose();
				}
				sw = null;
				if (strTemp != null)
				{
					File.Delete(strTemp);
				}
				strTemp = null;
			}
		}

		/// <summary>コマンド実行処理
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public static string[] runCommand(string command)
		{
			// Runs the command through the shell named by ComSpec with /c and no window, and
			// returns its standard output split into lines with blank lines dropped. Standard
			// error is not captured, and any failure gives null.
			string[] strRet = null;
			ProcessStartInfo psInfo = null;
			Process pProcess = null;
			string strResult = null;

			try
			{
				psInfo = new ProcessStartInfo();
				psInfo.FileName = Environment.GetEnvironmentVariable("ComSpec");
				psInfo.RedirectStandardInput = false;
				psInfo.RedirectStandardOutput = true;
				psInfo.UseShellExecute = false;
				psInfo.CreateNoWindow = true;
				psInfo.Arguments = "/c " + command;
				pProcess = System.Diagnostics.Process.Start(psInfo);
				// Output is read to its end before WaitForExit, since waiting first can block once
				// the child fills the output pipe.
				strResult = pProcess.StandardOutput.ReadToEnd();
				pProcess.WaitForExit();
				// Example: output "a\r\n\r\nb\r\n" gives {"a", "b"}.
				strRet = strResult.Split(new string[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
			}
			catch(Exception)
			{
				strRet = null;
			}
			finally
			{
				pProcess.Close();
				pProcess = null;
				psInfo = null;
				strResult = null;
			}

			return(strRet);
		}
	}
}
