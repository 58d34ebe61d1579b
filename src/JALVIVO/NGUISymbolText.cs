/*
 * Shows rich text as a linked list of render nodes that TextParser produces, such as text, atlas,
 * hyperlink, spacing and cartoon nodes. Append, AppendFirst and AppendFirstRange parse a message,
 * stamp its nodes with a message number in d_param, and first drop old messages through
 * CheckMaxNode. Every change only raises the mResetParser flag, and OnUpdate then calls
 * Reposition, which measures lines, can adapt the size, draws the nodes through RenderCache and
 * starts auto-scroll. Dropped nodes go back to per-type pools, and the first LateUpdate in each
 * frame flushes the widget pools. NodeMouseEvent delivers clicks to OnNodeClick, which dispatches
 * on the hyperlink prefix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PackTool;
using JALVIVO.RenderNode;

namespace JALVIVO
{
	[ExecuteInEditMode]
	public class NGUISymbolText : UIWidget,JALVIVO.RenderNode.Owner
	{
		public enum AutoScrollType
		{
			MANUAL = 0,
			AUTO_TOP,
			AUTO_BOTTOM
		}
		
		/// <summary>
		/// Built lazily by Parser with this widget as its owner; it is not serialized, so it is
		/// rebuilt after loading.
		/// </summary>
		[NonSerialized]
		[HideInInspector]
		private TextParser mTextParser;
		
		/// <summary>
		/// Parser specific to this label instance.
		/// </summary>
	
		private TextParser Parser
		{
			get
			{
				if (mTextParser == null)
				{
					mTextParser = new TextParser(this);
				}
				return mTextParser;
			}
		}

		/// <summary>
		/// Messages whose number is this far or more behind mCurrentLine are dropped; -1 or less
		/// turns trimming off, but while isDefaultMax is true CheckMaxNode forces 30.
		/// </summary>
		public int mMaxNode = 10;
		
		[Pack]
		public UIFont mFont;
		
		public UIFont Font
		{
			get
			{
				return mFont;
			}
			set
			{
				if (mFont != value)
				{
					mFont = value;
					Reset();
				}
			}
		}

		[MultilineAttribute (6), SerializeField, HideInInspector] 
		private string mText = string.Empty;
		
		/// <summary>
		/// Setting a new value replaces all content: every node is freed and the whole string is
		/// appended as one message.
		/// </summary>
		public string Text
		{
			get
			{
				return mText;
			}
			set
			{
				if (value != mText)
				{
					mText = value;
					Clear();
					Append(mText);
				}
			}
		}
		
		/// <summary>
		/// A value of 0 or less counts as unset in labelFontSize, which then falls back to the
		/// font's default size or 24, but the parser still receives the raw value.
		/// </summary>
		public int mFontSize = -1;

		/// <summary>
		/// Label's current font size.
		/// </summary>

		public int FontSize
		{
			get
			{
				return mFontSize;
			}
			set
			{
				if (mFontSize != value)
				{
					mFontSize = value;
					Reset();
				}
			}
		}
		
		/// <summary>
		/// The next message number to hand out. Clear does not reset it, so numbers keep rising for
		/// the widget's whole life.
		/// </summary>
		private int mCurrentLine=0;

		public int maxMsgNum;
	
		[SerializeField]
		public int spilt = 0;// 字符之间的间距 用于动态显示
		
		/// <summary>
		/// 用于最大限度的已存在的对象 while效率不好  这个是临时方案
		/// </summary>
		public bool isDefaultMax = true;

		// 超过最大上限时移除第一个
		private void CheckMaxNode()
		{
			// This runs before the new message is numbered, so the limit is measured against the
			// current count.
			if (  isDefaultMax)
			{
				mMaxNode = 30;
			}
			if(mMaxNode<=-1)
				return;
			LinkedListNode<NodeBase>  node = mNodeList.First;
			while(node!=null)
			{
				// d_param holds the line number the node was appended on. Every node whose line is
				// not within mMaxNode of mCurrentLine is dropped, wherever it sits; for
				// example, with line 40 and a limit of 30, lines 0 to 10 are freed.
				LinkedListNode<NodeBase> next = node.Next;
				if(mCurrentLine-node.Value.d_param < mMaxNode)
				{
					node = next;
					continue;
				}
				
				FreeNode(node.Value);
				
				mNodeList.Remove(node);
				node= next;	
			}			
		}
		
		[SerializeField]
		private HorzFormatting mHorzFormatting;
		
		/// <summary>
		/// Release runs first, then the node returns to the UIPool of its runtime type; any type
		/// not listed is logged and not pooled.
		/// </summary>
		private static void FreeNode(NodeBase node)
		{
			if (node==null)
			{
				Debuger.ErrorLog("FreeNode error! node == null");
				return;
			}
			node.Release();
			
			if (node is AtlasNode)
			{
				UIPool<AtlasNode>.Free((AtlasNode)node);
			}else if (node is HyperlinkNode)
			{
				UIPool<HyperlinkNode>.Free((HyperlinkNode)node);
			}else if (node is TextNode)
			{
				UIPool<TextNode>.Free((TextNode)node);
			}else if (node is XSpaceNode)
			{
				UIPool<XSpaceNode>.Free((XSpaceNode)node);
			}else if (node is YSpaceNode)
			{
				UIPool<YSpaceNode>.Free((YSpaceNode)node);
			}else if (node is CartoonNode)
			{
				UIPool<CartoonNode>.Free((CartoonNode)node);
			}			
			else
			{
				Debuger.ErrorLog("FreeNode error! type:{0}",node.GetType().Name);
			}

		}

		/// <summary>
		/// Rendering is not redone here; Reset defers it to the next OnUpdate.
		/// </summary>
		public void Clear()
		{
			foreach (NodeBase nb in mNodeList)
			{
				FreeNode(nb);			
			}
			
			mNodeList.Clear();
			Reset();
		}
		
		/// <summary>
		/// 文本渲染及图标渲染结果列表 每一项为一个GameObject
		/// </summary>
		[NonSerialized]
		private LinkedList<NodeBase> mNodeList = new LinkedList<NodeBase>();
		
		/// <summary>
		/// Nodes are parsed with DefaultFont, the widget colour and the spilt spacing. On an empty
		/// widget the first Append gets number 0 and leaves mCurrentLine at 1.
		/// </summary>
		public void Append(string text)
		{
			CheckMaxNode();
			List<NodeBase> newNodeList = new List<NodeBase>();
			Parser.parser(text, newNodeList,  DefaultFont,mFontSize, mColor, spilt);
			int lineV = mCurrentLine;
			
			++mCurrentLine;
			foreach(NodeBase node in newNodeList)
			{
				node.d_param = lineV;
				mNodeList.AddLast(node);
			}
			
			newNodeList.Clear();
			Reset();
		}

		public Bounds GetBounds()
		{
			return NGUIMath.CalculateRelativeWidgetBounds(mTrans, true);
		}
		
		public bool m_isAdaptive
		{
			get
			{
				return isAdaptive;
			}
			set
			{
				isAdaptive = value;
			}
		}
		
		public int m_adaptiveToWitdh
		{
			get
			{
				return adaptiveToWidth;
			}
			set
			{
				adaptiveToWidth = value;
			}
		}
		
		public int m_adaptiveToHeight
		{
			get
			{
				return adaptiveToHeight;
			}
			set
			{
				adaptiveToHeight = value;
			}
		}
		
		/// <summary>
		/// Works like Append but puts the message before all existing nodes. It returns the message
		/// number so that the caller can later pass it to Remove.
		/// </summary>
		public int AppendFirst(string text)
		{
			CheckMaxNode();
	
			int lastV = mCurrentLine;
			
			List<NodeBase> newNodeList = new List<NodeBase>();
			Parser.parser(text, newNodeList, DefaultFont, mFontSize, mColor, spilt);
			
			++mCurrentLine;
			foreach(NodeBase node in newNodeList)
			{
				node.d_param = lastV;				
			}	

			// http://connect.microsoft.com/VisualStudio/feedback/details/129770/the-linkedlist-t-addrange-is-not-a-member-of-the-linkedlist-t-class
			AddFrontRange(mNodeList,newNodeList);
			
			Reset();
			return lastV;
		}
		
		/// <summary>
		/// Keeps the parsed order: with list [C] and new nodes [A, B], A goes to the head and B
		/// after A, giving [A, B, C].
		/// </summary>
		private static void AddFrontRange(LinkedList<NodeBase> list,List<NodeBase> newNodeList)
		{
			if (list.Count == 0)
			{
				for (int i = 0 ; i < newNodeList.Count ; ++i)
				{
					list.AddLast(newNodeList[i]);
				}
				
				return;
			}
			else if(newNodeList.Count == 0)
			{
				return;
			}
			
			var cur = list.AddFirst(newNodeList[0]);
			for (int i = 1 ; i < newNodeList.Count ; ++i)
			{
				cur = list.AddAfter(cur,newNodeList[i]);
			}
		}
		/// <summary>
		/// Because CheckMaxNode runs first, the message may already be gone, and then nothing
		/// matches.
		/// </summary>
		public void Remove(int nodeV)
		{
			CheckMaxNode();

			NodeBase node = null;
			
			// Every node carrying nodeV is removed, since they all belong to one message.
			LinkedListNode<NodeBase> cur = mNodeList.First;
			while (cur != null)
			{
				LinkedListNode<NodeBase> next = cur.Next;
				if (cur.Value.d_param == nodeV)
				{
					node = cur.Value;
					mNodeList.Remove(cur);
					FreeNode(node);
				}
				cur = next;
			}
			Reset();
		}
		/// <summary>
		/// All texts share one node list, and every pass stamps all nodes collected so far, so the
		/// whole batch ends with the number of the last text. For example, with mCurrentLine at 5
		/// and three texts, every node gets 7 and mCurrentLine becomes 8.
		/// </summary>
		public void AppendFirstRange(List<string> texts)
		{
			CheckMaxNode();
			
			List<NodeBase> newNodeList = new List<NodeBase>();
			for (int i = 0 ; i < texts.Count ; ++i)
			{
			string item = texts[i];
			Parser.parser(item, newNodeList, DefaultFont,mFontSize, mColor, spilt);
			
				int lastV = mCurrentLine;
			
			++mCurrentLine;
			foreach(NodeBase node in newNodeList)
			{
				node.d_param = lastV;				
			}
				
			}

			// http://connect.microsoft.com/VisualStudio/feedback/details/129770/the-linkedlist-t-addrange-is-not-a-member-of-the-linkedlist-t-class
			AddFrontRange(mNodeList,newNodeList);
			
			Reset();
		}
		
		public HorzFormatting HorzFormat
		{
			get
			{
				return mHorzFormatting;
			}
			set
			{
				if (mHorzFormatting != value)
				{
					mHorzFormatting = value;
					Reset();
				}
			}
		}
		
		[SerializeField]
		private VertFormatting mVertFormatting;
		
		public VertFormatting VertFormat
		{
			get
			{
				return mVertFormatting;
			}
			set
			{
				if (mVertFormatting != value)
				{
					mVertFormatting = value;
					Reset();
				}
			}
		}
		
		/// <summary>
		/// Falls back to the scene-wide font from Fonts when no font is assigned.
		/// </summary>
		public UIFont DefaultFont
		{
			get
			{
				if (Font != null)
					return Font;
				return Fonts.GetDefaultFont();
			}
		}

		/// <summary>
		/// Dirty flag raised by Reset, MarkAsChanged and SetRect; OnUpdate does one full relayout
		/// however many changes came in.
		/// </summary>
		public bool mResetParser = false;

		// 获取子类 用于转移
		public List<UIWidget> GetChildList()
		{
			return mRenderCache.WidgetList;
		}
		
		protected override void Awake()
		{
			base.Awake();
			// Any existing child objects are destroyed, so rendering starts from an empty
			// hierarchy.
			NGUITools.DestroyChildren(cachedTransform);
		}

		protected override void OnInit ()
		{
			base.OnInit();
			// The serialized text is appended only when no nodes exist yet, so it is not added
			// twice.
			if (mNodeList.Count == 0 && !string.IsNullOrEmpty(Text))
			{
				Append(Text);
			}
		}
		
		[SerializeField]
		private bool isAdaptive;//是否自适应
		
		[SerializeField]
		private int adaptiveToWidth = 0;//自适应时的最大参考宽度

		[SerializeField]
		private int adaptiveToHeight = 0;//自适应高度 超出后就不会显示


		/// <summary>
		/// Clears the flag, stops coroutines and releases the render cache before rebuilding;
		/// without a font it logs and stops.
		/// </summary>
		public void Reposition()
		{
			mResetParser = false;
			
			Release();
			
			if (DefaultFont == null)
			{
				Debuger.LogError("DefaultFont == null");
				return ;
			}
			
			updateTextHeight();		
			
			// Width shrinks to the widest line, capped at adaptiveToWidth: with a widest line of
			// 180 and a cap of 300 the width is 180, and with 420 it is 300.
			if(m_isAdaptive)
			{
				if(getNodeWidth()<=adaptiveToWidth)
				{					
				width = (int)(getNodeWidth());
				}
				else
				{
				width = adaptiveToWidth;
				}
				
			}
			
			RenderText();			
			
			mRenderCache.SetSize(new Vector2(width,height), false);
			mRenderCache.Render(this);
			
			
			// Height adapts only after rendering, from the line sizes measured at the start,
			// capped at adaptiveToHeight.
			if(m_isAdaptive)
			{
				if(getNodeHeight()<=adaptiveToHeight)
				{					
				height = (int)(getNodeHeight());
				}
				else
				{
				height = adaptiveToHeight;
				}
				
			}
			
			
			OnBeginScroll();			
		}
		
		public override void MarkAsChanged()
		{
			base.MarkAsChanged();
			this.mResetParser = true;
		}

		protected override void OnUpdate()
		{
			if (mResetParser)
			{
				Reposition();
			}
		}
		
		/// <summary>
		/// 样式列表 0是最大行高 
		/// </summary>
		[NonSerialized]
		private List<Vector2> mLineSize = new List<Vector2>();
		/// <summary>
		/// 最小行高
		/// </summary>
		public float mMinLineHeight = 20; // 这个只应用在节点文字上 暂时未考虑图片


		/// <summary>
		/// /更新文本高度
		/// </summary>
		public void updateTextHeight()
		{
			// mLineSize starts with one zero entry for the first line, and each node's fill
			// advances all_width and updates the line sizes. A width of zero or less leaves the
			// list empty, so getNodeHeight returns 0.
			float total_width = (float)width;
			
			mLineSize.Clear();
			if (total_width <= 0) return;
			
			mLineSize.Add(new Vector2(0f,0f));
			float all_width = 0;
			foreach(NodeBase node in mNodeList)
			{
				node.fill(ref all_width,mLineSize,total_width);
			}
		}
		
		public override void SetRect(float x, float y, float width, float height)
		{
			base.SetRect(x, y, width, height);
			mResetParser = true;
		}
		
		
		// 获取总体高度
		public float getNodeHeight()
		{
			float total_height = 0;
			for (int i=0; i!=mLineSize.Count; ++i)
			{
				total_height+=mLineSize[i].y;
			}
			return total_height;
		}
		
		// 获取总体宽度
		public float getNodeWidth()
		{
			// Adds node widths until a newline node and keeps the largest line. Widths 50 and 70
			// (newline) then 40 give lines of 120 and 40, so the result is 120. Wrapping by the
			// widget width is ignored.
			float line_total_width = 0;
			float total_max_width = 0;
			NodeBase node;
			LinkedListNode<NodeBase>  nodex = mNodeList.First;
			while(nodex!=null)
			{
				node = nodex.Value;
				nodex = nodex.Next;
				
				line_total_width+=node.getWidth();
				if ( node.isNewLine())
				{
					if (total_max_width < line_total_width)
					total_max_width = line_total_width;
					line_total_width = 0;
				}
				node = null;
			}
			
			if (total_max_width < line_total_width)
				total_max_width = line_total_width;
			
			return total_max_width;
		}

		private RenderCache mRenderCache = new RenderCache();
		
				
		// 渲染
		private void RenderText()
		{	
			// Drawing is skipped only when both dimensions are under 5.
			if (width < 5 && height < 5) return;
			
			
			Vector2 text_Pos = Vector2.zero;
			Rect rect = new Rect(text_Pos.x,text_Pos.y,width,height);
			float now_height = 0;
			uint index = 0;
			
			float view_height = getNodeHeight();
			
			// Any vertical format other than the zero value moves short content down by the free
			// space. With height 200 and content 120, the offset is 40 for VertCentred and 80
			// otherwise.
			if((int)mVertFormatting != 0 && height > view_height)
			{
				view_height = height - view_height;
				if (mVertFormatting == VertFormatting.VertCentred)
				{
					text_Pos.y+=view_height/2;
				}else
				{
					text_Pos.y+=view_height;
				}
			}
			

			LinkedListNode<NodeBase>  node = mNodeList.First;
			HorzFormatting h_format = HorzFormatting.Null; 
			while(node!=null)
			{
				// The list is emptied so that it holds only widgets attached during this pass.
				node.Value.UIWidgetList.Clear();
				h_format = node.Value.formatting;
				// A node's own formatting overrides the widget's unless it is Null.
				node.Value.render(mRenderCache, ref now_height,ref index,0,mLineSize ,rect,rect,h_format== HorzFormatting.Null ?mHorzFormatting :h_format,text_Pos.x,text_Pos.y);
				
				node = node.Next;				
			}
		}
		
		
		// 释放资源 Release
		public void Release()
		{
			// This also stops any coroutines that nodes started through BeginCoroutine.
			base.StopAllCoroutines();
			mRenderCache.Release();
		}

		public bool IsCollider
		{
			get
			{
				return isCollider;				
			}
			set
			{
				if (isCollider == value)					
				return;
				
				isCollider = value;
				
				// 更新添加 删除mColider
				foreach (UIWidget widget in GetChildList())
				{
					// Widgets that already match the desired collider state are skipped.
					if (widget.hasBoxCollider==isCollider)
						continue;
					
					if (isCollider)
					{
						NGUITools.AddWidgetCollider(widget.gameObject);
						widget.autoResizeBoxCollider = true;
						widget.ResizeCollider();
					}
					else
					{
						Collider col = widget.GetComponent<Collider>();
						if (col!=null)
							NGUITools.Destroy(col);
						Collider2D col2D = widget.GetComponent<Collider2D>();
						if (col2D!=null)
							NGUITools.Destroy(col2D);
					}				
				}


			}			
		}
		
		void OnDestroy()
		{
			// Nodes go back to their pools before the render cache is released.
			Clear();
			Release();
		}
		
		[SerializeField]
		private bool isCollider;

		/// <summary>
		/// Static, so all instances share it and the pools are flushed once per frame however many
		/// widgets exist.
		/// </summary>
		private static int mUpdateFrame = -1;
		
		/// <summary>
		/// 每帧回收统一
		/// </summary>
		void LateUpdate()
		{
			if(mUpdateFrame != Time.frameCount)
			{
				mUpdateFrame = Time.frameCount;

				Pool<UISprite>.LateUpdate();
				Pool<UILabel>.LateUpdate();
				Pool<UITexture>.LateUpdate();
			}
		}



		public AutoScrollType autoScroll = AutoScrollType.MANUAL;
		private void OnBeginScroll()
		{
			if (autoScroll != AutoScrollType.MANUAL)
			{
				this.StopCoroutine("updateAutoScroll");
				this.StartCoroutine(updateAutoScroll());
			}
		}

		/// <summary>
		/// Waits for the end of the frame, sets the scroll view pivot to the top or bottom, resets
		/// its position, and then resets again one frame later; nothing happens without a parent
		/// UIScrollView.
		/// </summary>
		private System.Collections.IEnumerator updateAutoScroll()
		{
			yield return new WaitForEndOfFrame();
			UIScrollView uiDraggablePanel = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (uiDraggablePanel != null)
			{
				switch (autoScroll)
				{
					case AutoScrollType.AUTO_TOP:
						uiDraggablePanel.contentPivot = UIWidget.Pivot.TopLeft;
						break;
					case AutoScrollType.AUTO_BOTTOM:
						uiDraggablePanel.contentPivot = UIWidget.Pivot.BottomLeft;
						break;
					default:
						break;
				}
				uiDraggablePanel.ResetPosition();

				yield return new WaitForEndOfFrame();

				uiDraggablePanel.ResetPosition();
			}
		}

		/// <summary>
		/// 设置表情回调
		/// </summary>
		private Action<string> bqOnclickFunc = null;
		private Action<string> NoticeLinkAction = null;

		public void SetBqOnclickFunc(Action<String> func)
		{
			bqOnclickFunc = func;
		}

		public void SetNoticeLinkFunc(Action<string> func)
		{
			NoticeLinkAction = func;
		}

		private void OnNodeClick(NodeBase node)
		{
			if(node.getType()=="HyperlinkNode")
			{
				if(node.getAppend().IndexOf("#")==-1)
				{
					
				
				string appendStr = node.getAppend().Replace("{",  string.Empty).Replace("}",  string.Empty );
					
				if (appendStr.StartsWith("ask="))
				{
					string bunderitem=appendStr.Replace("ask=",string.Empty);
					
					gameObject.SendMessage("ElvasLinkTextOnClick","normal_"+bunderitem);
				}else if (appendStr.StartsWith("askArg="))
				{	
					
					string bunderitem=appendStr.Replace("askArg=",string.Empty);
					if(bunderitem.StartsWith("(@random=1-10)"))
					{
						gameObject.SendMessage("ElvasLinkTextOnClick","random_"+bunderitem.Replace("(@random=1-10)", string.Empty));
					
					}else if(bunderitem.StartsWith("(@VIP)"))
					{
						gameObject.SendMessage("ElvasLinkTextOnClick","vip_"+bunderitem.Replace("(@VIP)",string.Empty));
					
					}else if(bunderitem.StartsWith("(@Level)"))
					{
						gameObject.SendMessage("ElvasLinkTextOnClick","level_"+bunderitem.Replace("(@Level)",string.Empty));
					
					}else if(bunderitem.StartsWith("(@game_server)"))
					{
						gameObject.SendMessage("ElvasLinkTextOnClick","server_"+bunderitem.Replace("(@game_server)",string.Empty));
						
					}else if(bunderitem.StartsWith("(@game_uid)"))
					{
						gameObject.SendMessage("ElvasLinkTextOnClick","uid_"+bunderitem.Replace("(@game_uid)",string.Empty));
						
					}else
					{
					
				    gameObject.SendMessage("ElvasLinkTextOnClick","msgAny_"+bunderitem);
					}
					
					
				}else if (appendStr.StartsWith("ask_mail=")) 
				{
					
					string bunderitem=appendStr.Replace("ask_mail=",string.Empty);
			
					UIAllianceElves.Open(bunderitem);
				}else if(appendStr.StartsWith("url="))
				{
					// Only absolute http or https addresses are opened.
					string url =appendStr.Replace("url=",string.Empty);	
					if (!string.IsNullOrEmpty(url) && IsWebUrl(url))
					{
						Application.OpenURL(url);	
					}
				}
				else if (appendStr.StartsWith("player="))
				{
					string info=appendStr.Replace("player=",string.Empty);
					// The fields are read as long, int, text, text, int, int and text, with "[no]"
					// removed from the seventh field.
					string [] infostr=info.Split(',');
					
					if (UIChatPanel.instance!=null)
					{
						UIChatPanel.instance.chatPlayerData.gameObject.SetActive(true);
						if ( infostr[6].IndexOf("[no]") != -1)
							infostr[6] = infostr[6].Replace("[no]",string.Empty);
					
						UIChatPanel.instance.chatPlayerData.Init(long.Parse(infostr[0]) ,int.Parse(infostr[1]),
						infostr[2],infostr[3], int.Parse(infostr[4]), int.Parse(infostr[5]),infostr[6].ToString());
					}
					
				}
				else if (appendStr.StartsWith("team_player="))
				{
					string info=appendStr.Replace("team_player=",string.Empty);
					info = info.Replace("[no]",string.Empty);
					if (!string.IsNullOrEmpty(info))
					{
						TeamAgent.showTeam(long.Parse(info));	
					}
				}
				else if (appendStr.StartsWith("notice=")) {
					if (NoticeLinkAction != null) {
						NoticeLinkAction(appendStr);
					}
				}
				else
				{
					string objName = gameObject.name;
					// Other links are forwarded only from these named objects, as the pair of the
					// link text and "kuang".
					if (objName == "talk_kuang" || objName == "talk_kuang_world" || objName == "talk_kuang_power" || objName == "talk_kuang_system" || objName == "talk_kuang_team")
					{
						string kuang = "kuang";
						string[] parm = new string[2];
						parm[0] = appendStr;
						parm[1] = kuang;
						gameObject.SendMessage("LinkTextOnClick",parm);
					}
				}
			}
			else
			{
				// Links containing '#' are stripped of '#' and braces, and only toTeam= is
				// handled.
				string bunderitem = node.getAppend().Replace("#", string.Empty).Replace("{",  string.Empty).Replace("}",  string.Empty );;
				
				if(bunderitem.StartsWith("toTeam=")){
					string teamId=bunderitem.Replace("toTeam=",string.Empty);
					TeamAgent.showTeam(long.Parse(teamId));
				}
			}
		}
		else if(node.getType()=="CartoonNode")
		{
			CartoonNode cartoon = node as CartoonNode;
			if (bqOnclickFunc != null)
			{
				bqOnclickFunc (cartoon.m_config.name);	
			}
		}
		
		}
		

		private static bool IsWebUrl(string url)
		{
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Reset text on next frame.
		/// </summary>

		public void Reset()
		{
			// Only raises the flag; the rebuild happens in the next OnUpdate.
			mResetParser = true;
		}

		public void BeginCoroutine(System.Collections.IEnumerator routine)
		{
			StartCoroutine(routine);
		}

		public UIFont bitmapFont { get { return DefaultFont; } }
		/// <summary>
		/// For example, with mFontSize -1 and a font whose default size is 20, the result is 20.
		/// </summary>
		public int labelFontSize { get { return mFontSize > 0 ? mFontSize : (DefaultFont != null ? DefaultFont.defaultSize : 24); } }
		public UILabel.Effect labelEffect { get; set; }
		public Color labelColor { get { return color; } }
		public Color d_mouseEnterColour { get; set; } = Color.red;

		// A node's text is drawn as one piece over the node's whole rect.
		public void GetText(NodeBase node, List<TextElement> elements)
		{
			TextElement e = new TextElement();
			e.text = node.getShowText();
			e.element.rect = new Rect(0f, 0f, node.getWidth(), node.getHeight());
			elements.Add(e);
		}

		public float minLineHeight
		{
			get
			{
				return mMinLineHeight;
			}
			set
			{
				if (mMinLineHeight != value)
				{
					mMinLineHeight = value;
					Reset();
				}
			}
		}
	} 
}
