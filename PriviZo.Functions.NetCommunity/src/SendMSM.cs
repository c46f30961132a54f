/*
 * Shows the invitation text read-only, lists the phone's contacts in a checkable list grouped by
 * initial letter, and sends the text as an SMS to each checked number. InitControls reads all
 * contact numbers from the phone once into m_dtAddress, and LoadList builds the grouped list from
 * that table. The search box only selects matching items, while the send button collects the
 * checked items' numbers and passes them to the phone's SendSMS with a progress callback. The send
 * code sets isSending and count; BeforeFormClose reads isSending, and the static ShowDialog reads
 * count once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using PriviZo.SDK.Utility;
using PriviZo.Functions.NetCommunity.Properties;
using PriviZo.Windows.Forms;
using PriviZo.Windows.Controls;

using PriviZo.Mobile.iPhone;

namespace PriviZo.Functions.NetCommunity
{
	public class SendMSM : ndGuiBaseForm
	{
		/// <summary>
		/// fromName and number fill placeholders {0} and {1} of the localized title. content goes
		/// into a read-only text box, and its trimmed text is the message that gets sent.
		/// </summary>
		public SendMSM(iPhoneInterface iphone, ResourceInterface iResource, string fromName, string number, string content)
		{
			// ndResource must be assigned before the title string is formatted below.
			ndMobile = iphone;
			ndResource = iResource;

			// The default result is Cancel, so closing the dialog any way other than a finished
			// send reports Cancel to ShowDialog.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;

			// InitializeComponent creates txt_Content and lbl_Title, so it must run before the two
			// assignments that follow.
			InitializeComponent();

			this.txt_Content.Text = content;
			this.lbl_Title.Text = string.Format(ndResource.Language.GetString("WebSite.Message.SendInvite"), fromName, number);
		}

		#region 007 变量定义

		/// <summary>
		/// The same phone interface is used to read the address book and to send the messages.
		/// </summary>
		private PriviZo.Mobile.iPhone.iPhoneInterface ndMobile;
		/// <summary>
		/// Rows must carry the columns First, Middle, Last, value and ROWID, which LoadList reads.
		/// </summary>
		private System.Data.DataTable m_dtAddress = new System.Data.DataTable();
		/// <summary>
		/// The three items are named "all", "name" and "number". SetInterface looks them up by
		/// these names, and Type_Click copies a name into nd_Search.Tag.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip typeMenu = new ContextMenuStrip();

		/// <summary>
		/// Before the send, count holds the number of checked recipients; after it, it holds the
		/// number that succeeded.
		/// </summary>
		private int count;

		/// <summary>
		/// isSending is true only while SendSMS is running.
		/// </summary>
		private bool isSending = false;
		#endregion

		#region 002 Override公共方法
		/// <summary>
		/// Builds the search-mode menu, loads the contacts and fills the list, all while a two-step
		/// wait form is shown.
		/// </summary>
		protected override void InitControls()
		{
			base.InitControls();
			ndWaitForm wait = new ndWaitForm();
			wait.ProgressMaxValue = 2;
			wait.ShowAndSetText(string.Format(ndResource.Language.GetString("Common.Message.WaitConnect"), ndResource.Language.GetString("WebSite.Message.SMSInvite")));
			///设置搜索菜单
			typeMenu.Items.Add(new ToolStripMenuItem("#全部", null, Type_Click, "all"));
			typeMenu.Items.Add(new ToolStripMenuItem("#名字", null, Type_Click, "name"));
			typeMenu.Items.Add(new ToolStripMenuItem("#号码", null, Type_Click, "number"));
			((ToolStripMenuItem)typeMenu.Items["all"]).Checked = true;
			// SearchFunc switches on this Tag, so it needs a starting value matching the checked
			// "all" item.
			this.nd_Search.Tag = "all";
			// All contact numbers are read once here. Later searches filter and select within the
			// list, not the phone.
			m_dtAddress = AddressBookDB.GetInstance(ndMobile).GetPhoneNumbers();
			// The wait form has two steps. The contacts are loaded at step 1, and DoEvents lets it
			// repaint before the list is built.
			wait.ProgressValue = 1;
			System.Windows.Forms.Application.DoEvents();
			// The empty filter lists every contact.
			LoadList();
			wait.ndClose();
		}

		#region 设置控件文字
		/// <summary>
		/// Sets localized texts. The menu items are found by name, so the items added in
		/// InitControls must exist.
		/// </summary>
		protected override void SetInterface()
		{
			base.SetInterface();
			this.Text = ndResource.Language.GetString("Backup.Item.SMS");
			btn_exit.ndText = ndResource.Language.GetString("Common.Button.Exit");
			btn_Send.ndText = ndResource.Language.GetString("WebSite.Button.Send");
			//搜索菜单
			typeMenu.Items["all"].Text = ndResource.Language.GetString("Common.MenuItem.All");
			typeMenu.Items["name"].Text = ndResource.Language.GetString("AddressBook.Columns.First");
			typeMenu.Items["number"].Text = ndResource.Language.GetString("AddressBook.ContextMenu.Number");
			lblMain.Text = ndResource.Language.GetString("FileManager.Label.AllProgress");
		}
		#endregion 设置控件文字

		/// <summary>
		/// Blocks closing the form while a send is in progress.
		/// </summary>
		protected override void BeforeFormClose(ref bool pblnCancelClose)
		{
			if (isSending)
			{
				System.Windows.Forms.MessageBox.Show(ndResource.Language.GetString("WebSite.Message.NotClose"), ndResource.Language.GetString("Common.Message.Info"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				// Setting the flag keeps the form open; the base handler still runs afterwards.
				pblnCancelClose = true;
			}
			base.BeforeFormClose(ref pblnCancelClose);
		}

		#endregion

		#region 008 自定义函数

		/// <summary>
		/// 获取名字的第一个的大写字母
		/// </summary>
		/// <param name="s">字</param>
		/// <returns>用于分组的大写字母</returns>
		private string GetFirstChar(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				// Empty names, and names whose spelling starts with anything other than A–Z, all
				// go to the catch-all "~" group.
				return "~";
			}

			// Only the first character is tested. For example, a spelling of "zhang" gives "Z",
			// and one starting with "3" gives "~".
			string sReturn = s.Substring(0, 1).ToUpper();
			char c = sReturn.ToCharArray()[0];
			if (c >= 'A' && c <= 'Z')
			{
				return sReturn;
			}
			else
			{
				return "~";
			}
		}

		/// <summary>
		/// 读取通讯录列表,并分组显示
		/// </summary>
		private void LoadList()
		{
			LoadList("");
		}

		/// <summary>
		/// 读取通讯录列表,并分组显示
		/// </summary>
		private void LoadList(string filter)
		{
			// If the table is null, the current list stays as it is and is not cleared.
			if (m_dtAddress != null)
			{
				// Clear removes the items but keeps the groups.
				lvw_Contact.Items.Clear();

				Dictionary<string, List<KeyValuePair<int, PairObject>>> groupList = new Dictionary<string, List<KeyValuePair<int, PairObject>>>();
				// The "~" group and the 26 groups 'A'–'Z' (char codes 65–90) are created up front.
				// Every key GetFirstChar can return then already exists, so groupList[strGroupKey]
				// never misses.
				groupList.Add("~", new List<KeyValuePair<int, PairObject>>());
				for (int i = 65; i <= 90; i++)
				{
					groupList.Add(((char)i).ToString(), new List<KeyValuePair<int, PairObject>>());
				}

				string strFirstSpell = string.Empty;
				string strLastSpell = string.Empty;
				string strLast = string.Empty;
				string strMiddle = string.Empty;
				string strFirst = string.Empty;
				// The sort setting is read once for each load.
				bool bFirstSort = AddressBookDB.GetInstance(ndMobile).IsOrderbyFirstSort();
				foreach (DataRow dr in m_dtAddress.Rows)
				{
					// The spelled codes are used only to choose the group letter, via their first
					// character.
					strFirstSpell = SpellClass.MakeSpellCode(dr["First"].ToString().Trim(), SpellOptions.First);
					strLastSpell = SpellClass.MakeSpellCode(dr["Last"].ToString().Trim(), SpellOptions.First);
					// A contact with only a first name still gets a letter group in last-name
					// sort.
					if (string.IsNullOrEmpty(strLastSpell))
					{
						strLastSpell = strFirstSpell;
					}
					strLast = dr["Last"].ToString().Trim();
					strMiddle = dr["Middle"].ToString().Trim();
					strFirst = dr["First"].ToString().Trim();
					string strGroupKey = "~";
					string strFirstName = string.Empty;
					string strLastName = string.Empty;
					// The address book's sort setting chooses both the grouping key and the
					// display order. With first-name sort, the key comes from the first name and
					// the name reads first+middle+last. Otherwise the key comes from the last name
					// (or the first name if there is no last name) and the name reads
					// last+middle+first.
					if (bFirstSort)
					{
						strGroupKey = GetFirstChar(strFirstSpell);
						strFirstName = strFirst;
						strLastName = strLast;
					}
					else
					{
						strGroupKey = GetFirstChar(strLastSpell);
						strFirstName = strLast;
						strLastName = strFirst;
					}

					// Name parts are joined with no separator. For example, in last-name sort Last
					// "Zhang" and First "San" give "ZhangSan". The middle name always sits between
					// the other two.
					string strName = string.Empty;
					if (strFirstName.Trim().Length > 0)
					{
						strName += strFirstName;
					}
					if (strMiddle.Trim().Length > 0)
					{
						strName += strMiddle;
					}
					if (strLastName.Trim().Length > 0)
					{
						strName += strLastName;
					}
					strName = strName.Trim();
					// The formatted number is what is displayed, filtered on, searched and sent.
					string strNumber = Common2.PhoneNumberFormat(dr["value"].ToString(), true);
					// An empty filter matches every row, because any string starts with "". The
					// spelled form is compared against the upper-cased filter, so "zs" also
					// matches a spelling beginning "ZS".
					if (strName.StartsWith(filter)
						|| SpellClass.MakeSpellCode(strName, SpellOptions.Normal).StartsWith(filter.ToUpper())
						|| strNumber.StartsWith(filter))
					{
						// ROWID is parsed as an int, so each row must carry a numeric ROWID.
						KeyValuePair<int, PairObject> p = new KeyValuePair<int, PairObject>(Convert.ToInt32(dr["ROWID"].ToString()), new PairObject(strName, strNumber));
						groupList[strGroupKey].Add(p);
					}
				}


				// Layout is suspended while the items are added and resumed once at the end.
				lvw_Contact.SuspendLayout();
				foreach (string key in groupList.Keys)
				{
					// Groups persist across reloads, so a group is added only if it is not already
					// present.
					if (lvw_Contact.Groups[key] == null)
					{
						lvw_Contact.Groups.Add(key, key);
					}

					// Inside a group, items keep the order of the table rows.
					for (int i = 0; i <= groupList[key].Count - 1; i++)
					{
						KeyValuePair<int, PairObject> p = groupList[key][i];
						string strName = p.Value.Name;
						string strNumber = groupList[key][i].Value.Number;
						// A contact without any name parts is listed under its number.
						if (strName.Length == 0)
							strName = strNumber;
						// The item key and Name are the formatted number. The send list is built
						// from Name, so the number is what gets sent. With duplicate numbers,
						// Items[li.Name] resolves to the first item holding that key.
						System.Windows.Forms.ListViewItem item = lvw_Contact.Items.Add(strNumber, strName, 0);
						item.Name = strNumber;
						item.SubItems.Add(strNumber);
						// Assigning the group places the item under its letter heading.
						item.Group = lvw_Contact.Groups[key];
					}
				}
				lvw_Contact.ResumeLayout();
			}
		}

		/// <summary>
		/// 刷新已选择联络人计数
		/// </summary>
		private void RefreshCountStatus()
		{
			// The count covers the whole list and is recomputed on every check change.
			int iCount = 0;
			foreach (ListViewItem item in lvw_Contact.Items)
			{
				if (item.Checked)
				{
					iCount++;
				}
			}
			this.lbl_State.Text = string.Format(ndResource.Language.GetString("WebSite.Message.SeleteNum"), iCount);
		}

		/// <summary>
		/// 搜索功能
		/// </summary>
		private void SearchFunc()
		{
			// The key and the item text are both lower-cased, so the search ignores case. A match
			// anywhere in the text counts, not just at the start.
			string strKey = this.nd_Search.SearchText.Trim().ToLower();
			// blnFlag stays false until the first match, so only that match is scrolled into view.
			bool blnFlag = false;

			// An empty search returns early and leaves the current selection as it is.
			if (strKey.Length == 0)
			{
				return;
			}
			// The Tag holds the search mode. It always equals one of the menu item names "all",
			// "name" or "number", and any other value falls to the search over both columns.
			switch (nd_Search.Tag.ToString())
			{
				case "name":
					foreach (ListViewItem li in lvw_Contact.Items)
					{
						// SubItems[0] is the item text (the display name, or the number when there
						// is no name); SubItems[1] is the number column.
						if (li.SubItems[0].Text.ToLower().IndexOf(strKey) > -1)
						{
							// Only the first match is scrolled into view. Every match is selected
							// and every non-match deselected.
							if (!blnFlag)
							{
								li.EnsureVisible();
							}

							li.Selected = true;
							blnFlag = true;
						}
						else
						{
							li.Selected = false;
						}
					}
					break;
				case "number":
					foreach (ListViewItem li in lvw_Contact.Items)
					{
						if (li.SubItems[1].Text.ToLower().IndexOf(strKey) > -1)
						{
							if (!blnFlag)
							{
								li.EnsureVisible();
							}
							li.Selected = true;
							blnFlag = true;
						}
						else
						{
							li.Selected = false;
						}
					}
					break;
				default:
					foreach (ListViewItem li in lvw_Contact.Items)
					{
						if (li.SubItems[0].Text.ToLower().IndexOf(strKey) > -1
							|| li.SubItems[1].Text.ToLower().IndexOf(strKey) > -1)
						{
							if (!blnFlag)
							{
								li.EnsureVisible();
							}
							li.Selected = true;
							blnFlag = true;
						}
						else
						{
							li.Selected = false;
						}
					}
					break;
			}
		}

		#endregion

		#region 009 控件事件

		/// <summary>
		/// Switches the search mode. The current selection is not recomputed here; the new mode
		/// applies at the next search.
		/// </summary>
		private void Type_Click(object sender, EventArgs e)
		{
			string name = ((ToolStripMenuItem)sender).Name;
			// Exactly one mode item stays checked, matching the Tag.
			nd_Search.Tag = name;

			foreach (ToolStripMenuItem menu in typeMenu.Items)
			{
				if (menu.Name == name)
				{
					menu.Checked = true;
				}
				else
				{
					menu.Checked = false;
				}
			}
		}

		#region lvw_Contact

		/// <summary>
		/// Each check or uncheck updates the count label.
		/// </summary>
		private void lvw_Contact_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			RefreshCountStatus();
		}
		#endregion

		#region nd_Search

		/// <summary>
		/// The search control raises this event on its timer after the text changes.
		/// </summary>
		private void nd_Search_TextChangedByTimer(object sender, EventArgs e)
		{
			SearchFunc();
		}

		private void nd_Search_SearchTypeClick(object sender, EventArgs e)
		{
			// The menu opens just below the search control, offset by the control's height.
			typeMenu.Show((Control)sender, new Point(0, nd_Search.Height));
		}
		#endregion

		#region btn_Send

		private void btn_Send_Click(object sender, EventArgs e)
		{
			// A click that arrives while a send is running starts no second one.
			if (isSending)
			{
				return;
			}
			// iList holds the formatted numbers taken from the checked items' Name.
			List<string> iList = new List<string>();
			string s = txt_Content.Text.Trim();
			string ret = "";
			// This test looks at how many items the list has, not how many are checked. The else
			// branch runs only when the list is empty.
			if (lvw_Contact.Items.Count > 0)
			{
				foreach (ListViewItem li in lvw_Contact.Items)
				{
					if (li.Checked)
					{
						iList.Add(li.Name);
					}
				}
				// The confirmation shows how many items are checked. Cancel aborts before anything
				// is sent.
				if (System.Windows.Forms.MessageBox.Show(string.Format(ndResource.Language.GetString("WebSite.Message.SendSelect"), iList.Count),
					ndResource.Language.GetString("Common.Message.Info"), System.Windows.Forms.MessageBoxButtons.OKCancel,
					System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Cancel)
				{
					return;
				}

				try
				{
					ndPnlProgress.Visible = true;
					ndPnlProgress.BringToFront();
					// SendSMS runs on the UI thread. DoEvents lets the progress panel paint before
					// the call blocks.
					System.Windows.Forms.Application.DoEvents();
					count = iList.Count;
					// The send pumps window messages, so the form must not close meanwhile.
					isSending = true;
					// ret is passed by reference and receives the failure text that is counted
					// below. The callback updates the progress panel during the send.
					ndMobile.SendSMS(iList, s, ref ret, new SendingSMSDelegate(SendingMsgCallback));
					isSending = false;
					int failCount = 0; ;
					if (ret != string.Empty)
					{
						try
						{
							// SendSMS reports each failed number on its own line in ret, and empty
							// lines are dropped. For example, with 5 numbers sent and ret =
							// "a\nb\n", failCount is 2 and count becomes 3. From here on, count
							// holds the success count.
							failCount = ret.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
							count -= failCount;
						}
						catch { }
					}
					ndPnlProgress.SendToBack();
					ndPnlProgress.Visible = false;
					// The success message gets the success count, and the failure text is appended
					// only when some sends failed.
					string strSendSuccessPostfix = string.Format(ndResource.Language.GetString("WebSite.Message.SendSuccess"), count);
					if (failCount > 0)
					{
						strSendSuccessPostfix += string.Format(ndResource.Language.GetString("WebSite.Message.SendFail"), failCount);
					}
					System.Windows.Forms.MessageBox.Show(strSendSuccessPostfix,
						ndResource.Language.GetString("Common.Message.Info"), System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Information);
					// OK is set only after SendSMS has returned and the summary has been shown.
					this.DialogResult = System.Windows.Forms.DialogResult.OK;
					// By the time Close runs, isSending is false, so BeforeFormClose lets the form
					// close.
					this.Close();
				}
				catch
				{
					// Any exception from the send, or from the summary steps, shows one generic
					// failure message and leaves the dialog open, with the contact list in front.
					isSending = false;
					ndPnlProgress.SendToBack();
					ndPnlProgress.Visible = false;
					System.Windows.Forms.MessageBox.Show(ndResource.Language.GetString("SMS.Message.SendFail"),
						ndResource.Language.GetString("Common.Message.Error"), System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(ndResource.Language.GetString("WebSite.Message.NoSelect"),
					ndResource.Language.GetString("Common.Message.Info"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// SendSMS calls this for each step. number is the recipient, currnt and total give the
		/// position, and state is the per-number status.
		/// </summary>
		private void SendingMsgCallback(string number, int currnt, int total, int state)
		{
			// Maximum is set before Value, so currnt is checked against the current total.
			progressMain.Maximum = total;
			progressMain.Value = currnt;
			string strState = "";
			// State 1 means success, 0 means sending and -1 means failure. Any other value leaves
			// the state text empty.
			switch (state)
			{
				case 1:
					strState = ndResource.Language.GetString("WebSite.Message.Success");
					break;
				case 0:
					strState = ndResource.Language.GetString("WebSite.Message.Sending");
					break;
				case -1:
					strState = ndResource.Language.GetString("SMS.Message.SendFail");
					break;
			}
			// The localized format gets the number, current, total and state text as {0} to {3}.
			lblMain.Text = string.Format(ndResource.Language.GetString("WebSite.Message.SendAndState"), number, currnt, total, strState);
			// This callback runs during the blocking send. DoEvents repaints the bar and label
			// after each update.
			System.Windows.Forms.Application.DoEvents();
		}
		#endregion

		#endregion

		#region 010 公共方法

		/// <summary>
		/// Entry point for callers: it shows the dialog modally and returns its result along with
		/// the success count.
		/// </summary>
		public static System.Windows.Forms.DialogResult ShowDialog(iPhoneInterface ndMobile, ResourceInterface iResource, string fromName, string number, string content, out int count)
		{
			count = 0;
			SendMSM form = new SendMSM(ndMobile, iResource, fromName, number, content);
			DialogResult dr = form.ShowDialog();
			// count is read after the dialog has closed. After a completed send it is the number
			// of messages that succeeded. If the dialog is closed without sending, it stays 0.
			count = form.count;
			return dr;
		}
		#endregion

		#region 窗体设计器生成的代码

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes the designer component container, if there is one, before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls and wires the four event handlers. Checkboxes are enabled on
		/// lvw_Contact, txt_Content is read-only, and ndPnlProgress starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendMSM));
			this.btn_minimize = new PriviZo.Windows.Controls.ndButton();
			this.btn_close = new PriviZo.Windows.Controls.ndButton();
			this.btn_Send = new PriviZo.Windows.Controls.ndButton();
			this.btn_exit = new PriviZo.Windows.Controls.ndButton();
			this.lvw_Contact = new System.Windows.Forms.ListView();
			this.col_Name = new System.Windows.Forms.ColumnHeader();
			this.col_Number = new System.Windows.Forms.ColumnHeader();
			this.lbl_Select = new PriviZo.Windows.Controls.ndLabel();
			this.lbl_State = new PriviZo.Windows.Controls.ndLabel();
			this.pnl_State = new PriviZo.Windows.Controls.ndPanel();
			this.txt_Content = new PriviZo.Windows.Controls.ndTextc();
			this.lbl_Title = new PriviZo.Windows.Controls.ndLabel();
			this.nd_Search = new PriviZo.Windows.Controls.ndSearch();
			this.ndPnlProgress = new PriviZo.Windows.Controls.ndPanel();
			this.progressMain = new PriviZo.Windows.Controls.ndProgressBar();
			this.lblMain = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btn_Send)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btn_exit)).BeginInit();
			this.pnl_State.SuspendLayout();
			this.ndPnlProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// btn_minimize
			// 
			this.btn_minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_minimize.BackColor = System.Drawing.Color.Transparent;
			this.btn_minimize.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_minimize.Location = new System.Drawing.Point(447, 8);
			this.btn_minimize.Name = "btn_minimize";
			this.btn_minimize.ndAutoSize = false;
			this.btn_minimize.ndIconHoldPlace = true;
			this.btn_minimize.ndIconImage = null;
			this.btn_minimize.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_minimize.ndIconMore = false;
			this.btn_minimize.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.minimize_d;
			this.btn_minimize.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.minimize_h;
			this.btn_minimize.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.minimize;
			this.btn_minimize.ndShowToolTipOnButton = false;
			this.btn_minimize.ndSplit = "3,3,3,3";
			this.btn_minimize.ndText = "";
			this.btn_minimize.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_minimize.ndTextColor = System.Drawing.Color.White;
			this.btn_minimize.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_minimize.ndToolTip = "";
			this.btn_minimize.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
			this.btn_minimize.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
			this.btn_minimize.Size = new System.Drawing.Size(21, 21);
			this.btn_minimize.TabIndex = 11;
			this.btn_minimize.TabStop = false;
			// 
			// btn_close
			// 
			this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_close.BackColor = System.Drawing.Color.Transparent;
			this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_close.Location = new System.Drawing.Point(471, 8);
			this.btn_close.Name = "btn_close";
			this.btn_close.ndAutoSize = false;
			this.btn_close.ndIconHoldPlace = true;
			this.btn_close.ndIconImage = null;
			this.btn_close.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_close.ndIconMore = false;
			this.btn_close.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.close_d;
			this.btn_close.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.close_h;
			this.btn_close.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.close;
			this.btn_close.ndShowToolTipOnButton = false;
			this.btn_close.ndSplit = "3,3,3,3";
			this.btn_close.ndText = "";
			this.btn_close.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_close.ndTextColor = System.Drawing.Color.White;
			this.btn_close.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_close.ndToolTip = "";
			this.btn_close.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
			this.btn_close.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
			this.btn_close.Size = new System.Drawing.Size(21, 21);
			this.btn_close.TabIndex = 10;
			this.btn_close.TabStop = false;
			// 
			// btn_Send
			// 
			this.btn_Send.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_Send.BackColor = System.Drawing.Color.Transparent;
			this.btn_Send.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_Send.Location = new System.Drawing.Point(308, 564);
			this.btn_Send.Name = "btn_Send";
			this.btn_Send.ndAutoSize = false;
			this.btn_Send.ndIconHoldPlace = true;
			this.btn_Send.ndIconImage = null;
			this.btn_Send.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_Send.ndIconMore = false;
			this.btn_Send.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
			this.btn_Send.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
			this.btn_Send.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
			this.btn_Send.ndShowToolTipOnButton = false;
			this.btn_Send.ndSplit = "3,3,3,3";
			this.btn_Send.ndText = "#发送邀请";
			this.btn_Send.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_Send.ndTextColor = System.Drawing.Color.White;
			this.btn_Send.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_Send.ndToolTip = "";
			this.btn_Send.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
			this.btn_Send.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
			this.btn_Send.Size = new System.Drawing.Size(95, 26);
			this.btn_Send.TabIndex = 13;
			this.btn_Send.TabStop = false;
			this.btn_Send.Click += new System.EventHandler(this.btn_Send_Click);
			// 
			// btn_exit
			// 
			this.btn_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_exit.BackColor = System.Drawing.Color.Transparent;
			this.btn_exit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_exit.Location = new System.Drawing.Point(411, 564);
			this.btn_exit.Name = "btn_exit";
			this.btn_exit.ndAutoSize = false;
			this.btn_exit.ndIconHoldPlace = true;
			this.btn_exit.ndIconImage = null;
			this.btn_exit.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_exit.ndIconMore = false;
			this.btn_exit.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
			this.btn_exit.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
			this.btn_exit.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
			this.btn_exit.ndShowToolTipOnButton = false;
			this.btn_exit.ndSplit = "3,3,3,3";
			this.btn_exit.ndText = "#关闭";
			this.btn_exit.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_exit.ndTextColor = System.Drawing.Color.White;
			this.btn_exit.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btn_exit.ndToolTip = "";
			this.btn_exit.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
			this.btn_exit.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
			this.btn_exit.Size = new System.Drawing.Size(73, 26);
			this.btn_exit.TabIndex = 12;
			this.btn_exit.TabStop = false;
			// 
			// lvw_Contact
			// 
			this.lvw_Contact.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvw_Contact.CheckBoxes = true;
			this.lvw_Contact.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.col_Name,
			this.col_Number});
			this.lvw_Contact.FullRowSelect = true;
			this.lvw_Contact.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvw_Contact.HideSelection = false;
			this.lvw_Contact.ImeMode = System.Windows.Forms.ImeMode.Hangul;
			this.lvw_Contact.Location = new System.Drawing.Point(16, 181);
			this.lvw_Contact.Name = "lvw_Contact";
			this.lvw_Contact.Size = new System.Drawing.Size(468, 342);
			this.lvw_Contact.TabIndex = 0;
			this.lvw_Contact.UseCompatibleStateImageBehavior = false;
			this.lvw_Contact.View = System.Windows.Forms.View.Details;
			this.lvw_Contact.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvw_Contact_ItemChecked);
			// 
			// col_Name
			// 
			this.col_Name.Width = 200;
			// 
			// col_Number
			// 
			this.col_Number.Width = 250;
			// 
			// lbl_Select
			// 
			this.lbl_Select.BackColor = System.Drawing.Color.Transparent;
			this.lbl_Select.Location = new System.Drawing.Point(14, 154);
			this.lbl_Select.Name = "lbl_Select";
			this.lbl_Select.ndAutoSize = false;
			this.lbl_Select.ndHideImage = false;
			this.lbl_Select.ndIconImage = null;
			this.lbl_Select.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbl_Select.ndShadow = false;
			this.lbl_Select.Size = new System.Drawing.Size(296, 22);
			this.lbl_Select.TabIndex = 1;
			this.lbl_Select.Text = "#选择要邀请的联络人：";
			this.lbl_Select.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbl_State
			// 
			this.lbl_State.BackColor = System.Drawing.Color.Transparent;
			this.lbl_State.Location = new System.Drawing.Point(2, 3);
			this.lbl_State.Margin = new System.Windows.Forms.Padding(0);
			this.lbl_State.Name = "lbl_State";
			this.lbl_State.ndAutoSize = true;
			this.lbl_State.ndHideImage = false;
			this.lbl_State.ndIconImage = null;
			this.lbl_State.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbl_State.ndShadow = false;
			this.lbl_State.Size = new System.Drawing.Size(117, 17);
			this.lbl_State.TabIndex = 1;
			this.lbl_State.Text = "#共选中 {0} 联络人";
			this.lbl_State.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnl_State
			// 
			this.pnl_State.BackColor = System.Drawing.Color.Transparent;
			this.pnl_State.BackgroundImage = global::PriviZo.Functions.NetCommunity.Properties.Resources.StatusBar_Background1;
			this.pnl_State.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnl_State.Controls.Add(this.lbl_State);
			this.pnl_State.Location = new System.Drawing.Point(16, 521);
			this.pnl_State.Name = "pnl_State";
			this.pnl_State.ndBackgroundImage = null;
			this.pnl_State.ndSplit = "3,3,3,3";
			this.pnl_State.Size = new System.Drawing.Size(468, 24);
			this.pnl_State.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Split;
			this.pnl_State.TabIndex = 14;
			// 
			// txt_Content
			// 
			this.txt_Content.BackColor = System.Drawing.Color.White;
			this.txt_Content.BorderStyle = PriviZo.Windows.Controls.ndTextBase.ndBorderStyle.FixedSingle;
			this.txt_Content.ForeColor = System.Drawing.Color.Blue;
			this.txt_Content.ImeMode = System.Windows.Forms.ImeMode.Hangul;
			this.txt_Content.Location = new System.Drawing.Point(16, 81);
			this.txt_Content.Multiline = true;
			this.txt_Content.Name = "txt_Content";
			this.txt_Content.ndAutoTab = PriviZo.Windows.Controls.ndTextc.AutoTabType.All;
			this.txt_Content.ndButtonImg1 = null;
			this.txt_Content.ndButtonImg2 = null;
			this.txt_Content.ndButtonImg3 = null;
			this.txt_Content.ndMaxLength = 256;
			this.txt_Content.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.None;
			this.txt_Content.ndReadOnlyHideButton = true;
			this.txt_Content.ndSelMark = true;
			this.txt_Content.ndTextBind = "";
			this.txt_Content.ReadOnly = true;
			this.txt_Content.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txt_Content.Size = new System.Drawing.Size(468, 68);
			this.txt_Content.TabIndex = 15;
			this.txt_Content.TabStop = false;
			this.txt_Content.Tag = null;
			this.txt_Content.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			// 
			// lbl_Title
			// 
			this.lbl_Title.BackColor = System.Drawing.Color.Transparent;
			this.lbl_Title.Location = new System.Drawing.Point(18, 56);
			this.lbl_Title.Name = "lbl_Title";
			this.lbl_Title.ndAutoSize = false;
			this.lbl_Title.ndHideImage = false;
			this.lbl_Title.ndIconImage = null;
			this.lbl_Title.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbl_Title.ndShadow = false;
			this.lbl_Title.Size = new System.Drawing.Size(466, 22);
			this.lbl_Title.TabIndex = 1;
			this.lbl_Title.Text = "#发送的邀请的内容，来自 {0}：";
			this.lbl_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nd_Search
			// 
			this.nd_Search.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.nd_Search.BackColor = System.Drawing.Color.Transparent;
			this.nd_Search.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.nd_Search.ImeMode = System.Windows.Forms.ImeMode.Hangul;
			this.nd_Search.Location = new System.Drawing.Point(314, 150);
			this.nd_Search.Name = "nd_Search";
			this.nd_Search.SearchMore = true;
			this.nd_Search.SearchText = "";
			this.nd_Search.SearchTipText = "Search";
			this.nd_Search.Size = new System.Drawing.Size(170, 30);
			this.nd_Search.TabIndex = 16;
			this.nd_Search.Timer = true;
			this.nd_Search.TimerInterval = 1D;
			this.nd_Search.TextChangedByTimer += new PriviZo.Windows.Controls.ndSearch.TextChangedByTimerEventHandler(this.nd_Search_TextChangedByTimer);
			this.nd_Search.SearchTypeClick += new PriviZo.Windows.Controls.ndSearch.SearchTypeClickEventHandler(this.nd_Search_SearchTypeClick);
			// 
			// ndPnlProgress
			// 
			this.ndPnlProgress.BackColor = System.Drawing.Color.White;
			this.ndPnlProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ndPnlProgress.Controls.Add(this.progressMain);
			this.ndPnlProgress.Controls.Add(this.lblMain);
			this.ndPnlProgress.Location = new System.Drawing.Point(50, 160);
			this.ndPnlProgress.Name = "ndPnlProgress";
			this.ndPnlProgress.ndBackgroundImage = global::PriviZo.Functions.NetCommunity.Properties.Resources.background_white;
			this.ndPnlProgress.ndSplit = "140,60,20,55";
			this.ndPnlProgress.Size = new System.Drawing.Size(400, 215);
			this.ndPnlProgress.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Split;
			this.ndPnlProgress.TabIndex = 17;
			this.ndPnlProgress.Visible = false;
			// 
			// progressMain
			// 
			this.progressMain.BackColor = System.Drawing.Color.Transparent;
			this.progressMain.Location = new System.Drawing.Point(34, 112);
			this.progressMain.Maximum = ((long)(100));
			this.progressMain.Minimum = ((long)(0));
			this.progressMain.Name = "progressMain";
			this.progressMain.Size = new System.Drawing.Size(334, 18);
			this.progressMain.StateText = "";
			this.progressMain.StateTextTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.progressMain.TabIndex = 1;
			this.progressMain.Text = "ndProgressBar1";
			this.progressMain.Value = ((long)(0));
			// 
			// lblMain
			// 
			this.lblMain.AutoEllipsis = true;
			this.lblMain.Location = new System.Drawing.Point(38, 94);
			this.lblMain.Name = "lblMain";
			this.lblMain.Size = new System.Drawing.Size(330, 12);
			this.lblMain.TabIndex = 0;
			this.lblMain.Text = "#总进度：";
			// 
			// SendMSM
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(500, 600);
			this.Controls.Add(this.ndPnlProgress);
			this.Controls.Add(this.nd_Search);
			this.Controls.Add(this.txt_Content);
			this.Controls.Add(this.lbl_Title);
			this.Controls.Add(this.lbl_Select);
			this.Controls.Add(this.btn_Send);
			this.Controls.Add(this.btn_exit);
			this.Controls.Add(this.btn_minimize);
			this.Controls.Add(this.btn_close);
			this.Controls.Add(this.pnl_State);
			this.Controls.Add(this.lvw_Contact);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(160, 115);
			this.Name = "SendMSM";
			this.ndGuiBackground = global::PriviZo.Functions.NetCommunity.Properties.Resources.background_white;
			this.ndSplit = "140,60,20,55";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btn_Send)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btn_exit)).EndInit();
			this.pnl_State.ResumeLayout(false);
			this.ndPnlProgress.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private PriviZo.Windows.Controls.ndButton btn_minimize;
		private PriviZo.Windows.Controls.ndButton btn_close;
		private PriviZo.Windows.Controls.ndButton btn_Send;
		private PriviZo.Windows.Controls.ndButton btn_exit;
		/// <summary>
		/// The columns col_Name and col_Number map to SubItems[0] and SubItems[1], which SearchFunc
		/// reads.
		/// </summary>
		private System.Windows.Forms.ListView lvw_Contact;
		private PriviZo.Windows.Controls.ndLabel lbl_Select;
		private PriviZo.Windows.Controls.ndLabel lbl_State;
		private PriviZo.Windows.Controls.ndPanel pnl_State;
		private PriviZo.Windows.Controls.ndTextc txt_Content;
		private PriviZo.Windows.Controls.ndLabel lbl_Title;
		private System.Windows.Forms.ColumnHeader col_Name;
		private System.Windows.Forms.ColumnHeader col_Number;
		private PriviZo.Windows.Controls.ndSearch nd_Search;
		private PriviZo.Windows.Controls.ndPanel ndPnlProgress;
		private PriviZo.Windows.Controls.ndProgressBar progressMain;
		private System.Windows.Forms.Label lblMain;

		#endregion
	}
}
