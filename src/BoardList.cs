/*
 * Builds and shows the scrolling list of playable boards in a right-side panel, with one pooled
 * BoardItem per board file. Setup, run lazily from Load, spawns the items in a fixed order of
 * groups, each gated by registration, platform and option checks, into ListAllBoardItems; all
 * daily-exclusive items are also kept in ListDailyExclusiveItems. ShowList filters
 * ListAllBoardItems into ListCurrentBoardItems by the ALL, FINISHED or UNFINISHED choice, can sort
 * by stars, and lays the rows out top to bottom. SelectedBoard and LoadBoard record
 * CurrentBoardItem and LastScrollbarIndex, so the next ShowList scrolls back near the chosen row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


using Norvitia;

public class BoardList : NorvitiaPanel
{
	/// <summary>
	/// File name given to the upsell row. ShowList, SelectedBoard and SelectNextBoard recognise
	/// that row by comparing BoardFile with this value, not by reference.
	/// </summary>
	public const string BOARD_UPSELL = "upsell";

	/// <summary>
	/// Prefix for daily boards. SetupListsCode appends a one-based number padded to three digits,
	/// so index 0 becomes "daily/daily-001".
	/// </summary>
	public const string PATH_DAILY = "daily/daily-";

	/// <summary>
	/// Used both as the number of daily boards and as the modulus in GetTodaysDailyBoard, so the
	/// daily board repeats every 90 days of the year.
	/// </summary>
	public const int NUM_DAILY = 90;
	
	/// <summary>
	/// Count of rate boards, and also the standard-board count NUM_STANDARD falls back to when
	/// standard boards are limited.
	/// </summary>
	public const int NUM_RATE = 10;
	
	/// <summary>
	/// The free premium boards are files premium-001 to premium-020. The paid premium pass starts
	/// where these end.
	/// </summary>
	public const int NUM_PREMIUM_FREE = 20;
	
	/// <summary>
	/// Upper bound of the premium loop. AddPremiumBoards starts at NUM_PREMIUM_FREE, so it adds
	/// indices 20 to 229, which are files premium-021 to premium-230.
	/// </summary>
	public const int NUM_PREMIUM = 230;
	
	/// <summary>
	/// Promo-code boards reuse the premium path from index 0, which gives files premium-001 to
	/// premium-100.
	/// </summary>
	public const int NUM_PROMOCODE = 100;
	
	public const int NUM_NEW = 30;
	
	/// <summary>
	/// Vertical spacing of rows. ShowList places row i at y = -60*i and sizes the scroll content
	/// from this value.
	/// </summary>
	public const float ITEM_HEIGHT = 60f;
	
	/// <summary>
	/// Subtracted from the camera's screen height to give the visible scroll length.
	/// </summary>
	public const float LIST_OFFSET = 40f;
	
	/// <summary>
	/// Even rows get this faint white background. Odd rows use the transparent colour below and
	/// also have their background hidden.
	/// </summary>
	public static Color ITEM_UNSELECTED_1 = new Color(1f, 1f, 1f, 0.1f);
	public static Color ITEM_UNSELECTED_2 = new Color(1f, 1f, 1f, 0f);
	public static Color ITEM_SELECTED = new Color(186f / 255f, 28f / 255f, 42f / 255f);
	public static Color ITEM_DAILY = new Color(57f / 255f, 121f / 255f, 142f / 255f);
	public static Color ITEM_PROMO = new Color(106f / 255f, 57f / 255f, 142f / 255f);
	
	public static Color COLOR_ACTIVE = new Color(186f / 255f, 28f / 255f, 42f / 255f);	// Red
	public static Color COLOR_NOTACTIVE = new Color(36f / 255f, 36f / 255f, 36f / 255f);
	
	public tk2dSlicedSprite SpriteBackground;
	public tk2dBaseSprite SpriteButtonListAll;
	public tk2dBaseSprite SpriteButtonListFinished;
	public tk2dBaseSprite SpriteButtonListUnfinished;
	public tk2dBaseSprite SpriteSelectedButtonListAll;
	public tk2dBaseSprite SpriteSelectedButtonListFinished;
	public tk2dBaseSprite SpriteSelectedButtonListUnfinished;
	public tk2dUIScrollbar Scrollbar;
	public tk2dTextMesh[] LabelButtons;
	
	/// <summary>
	/// Every listed board in display order, holding at most today's daily-exclusive item. Load,
	/// Save, ClearBoards and the star count all iterate this list.
	/// </summary>
	public List<BoardItem> ListAllBoardItems = new List<BoardItem>();
	/// <summary>
	/// All NUM_DAILY daily-exclusive items, including those for other days, which are never
	/// displayed.
	/// </summary>
	public List<BoardItem> ListDailyExclusiveItems = new List<BoardItem>();
	/// <summary>
	/// The filtered and possibly sorted rows that ShowList last laid out. Row indices and
	/// LastScrollbarIndex refer to this list.
	/// </summary>
	public List<BoardItem> ListCurrentBoardItems = new List<BoardItem>();
	
	public Board.LIST_TYPE ListType = Board.LIST_TYPE.ALL;
	
	/// <summary>
	/// Returns 50 unless standard boards are limited. When they are limited, 50 still applies if
	/// the KulKar option is set or standard board set 1 is chosen; otherwise it returns NUM_RATE
	/// (10).
	/// </summary>
	public int NUM_STANDARD
	{
		get
		{
			if (Globals.HasLimitedStandardBoards())
			{
				if (Globals.TheOptions.KulKar)
					return 50;
				
				if (Globals.CheckStandardBoardSet() && Globals.TheOptions.StandardBoardSet == 1)
					return 50;
				
				return BoardList.NUM_RATE;	// Return to showing only the rate boards
			}
			else
				return 50;
		}
	}
	
	public Transform PrefabBoardItem;
	public Transform TransformListParent;
	public tk2dUIScrollableArea ScrollableArea;
	
	public BoardItem CurrentBoardItem;
	/// <summary>
	/// Holds the board picked while a game was running, until the confirm box replies.
	/// </summary>
	public BoardItem MessageBoxBoardItem;
	public BoardItem UpsellItem;
	/// <summary>
	/// Today's daily-exclusive item. SetupListsCode sets it, and ShowList reassigns it whenever it
	/// lays out a daily-exclusive row.
	/// </summary>
	public BoardItem DailyItem;

	/// <summary>
	/// Row index used to restore the scroll position. ShowList scrolls so this row sits two rows
	/// below the top, and callers reset values up to 3 to 0.
	/// </summary>
	public int LastScrollbarIndex;
	
	/// <summary>
	/// Makes Load run Setup only once.
	/// </summary>
	public bool hasRunSetup = false;
	
	/// <summary>
	/// Running board number. SetupListsCode gives each new item this value plus one, and increments
	/// it only in passes whose increaseCounter is true.
	/// </summary>
	public int numAddedBoards = 0;
	/// <summary>
	/// Lets ShowList add the premium boards later when the KulKar option is set. AddPremiumBoards
	/// does not check this flag itself.
	/// </summary>
	public bool addedPremium = false;
	/// <summary>
	/// Keeps AddPromoCodeBoards from adding the promo boards a second time.
	/// </summary>
	public bool addedPromoCode = false;
	
	/// <summary>
	/// Spawned and hidden but never put in ListAllBoardItems, so it is not listed. SelectNextBoard
	/// treats it as sitting just before the first row.
	/// </summary>
	public BoardItem TutorialBoardItem;

	public override Transform GetPanelTransform()
	{
		return SceneMain.Instance.TransformPanelRightBoards;
	}
	
	public override PANEL_TYPE GetPanelType()
	{
		return PANEL_TYPE.RIGHT;
	}
	
	private void Start()
	{
      ShowList(this.ListType);
    }
	
	public override void OnShow()
	{
		// Clears the shared swipe target before the list is rebuilt.
		tk2dUIScrollableArea.ActiveSwipeList = null;
		ShowList(this.ListType);
		
		SetFont();
	}
	
	///////////////////////////////////////////////////////////////////////////////
	
	public void Setup()
	{
		// The flag is set after the lists are filled, so a later Load does not run Setup again.
		SetupLists();
		hasRunSetup = true;
	}
	
	private void SetupLists()
	{
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		
		// Clearing the lists and the counter makes a repeated setup number the boards from 1
		// again.
		ListAllBoardItems.Clear();
		ListDailyExclusiveItems.Clear();
		
		numAddedBoards = 0;
		
		// The tutorial item comes from the same pool but stays hidden and unlisted.
		Transform trans = pool.Spawn(PrefabBoardItem);
		TutorialBoardItem = trans.GetComponent<BoardItem>();
		TutorialBoardItem.BoardFile = "standard/tutorial";
		TutorialBoardItem.gameObject.SetActive(false);

		// The upsell row goes first for demo builds, or on Blackberry when neither the KulKar
		// option nor a promo code is present. Later premium passes may remove it again.
		if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo || (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry && !Globals.TheOptions.KulKar && !Globals.HasPromoCode()))
		{
			AddUpsellItem();
		}
		
		// Without full registration or trial mode, the daily boards become daily exclusives placed
		// before the standard boards. Otherwise they are added further down as ordinary numbered
		// boards.
		if (NorvitiaPlatform.registrationType != NorvitiaPlatform.RegistrationType.Full && !Globals.IsTrialMode())
		{
			SetupListsCode(pool, 0, BoardList.NUM_DAILY, BoardList.PATH_DAILY,  true, false, false);
		}

		// Standard boards take numbers 1 to NUM_STANDARD, because the counter starts at 0 and the
		// daily-exclusive pass does not advance it.
		SetupListsCode(pool, 0, this.NUM_STANDARD, "standard/", false, true, false);
		
		AddPremiumFreeBoards();
		AddPremiumBoards();
		AddPromoCodeBoards();
		AddNewBoards();
		
		if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Full || Globals.IsTrialMode())
		{
			SetupListsCode(pool, 0, BoardList.NUM_DAILY, BoardList.PATH_DAILY,  false, true, false);
		}
		
		// Rate boards come after the other real boards. The false argument skips moving the upsell
		// row.
		this.AddRateBoards(false);
		
		// Adds a trailing upsell row for demo builds on platforms other than Blackberry when there
		// is no KulKar option and no promo code, or for trial builds on Linux without the KulKar
		// option.
		if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo && !Globals.TheOptions.KulKar && !Globals.HasPromoCode() && NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.Blackberry)
		{
			AddUpsellItem();
		}
		else if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Trial)
		{
			if (!Globals.TheOptions.KulKar && NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux)
				AddUpsellItem();
		}
	}
	
	/// <summary>
	/// Spawns the upsell row with the "info" sprite and localised text, appends it to
	/// ListAllBoardItems, attaches a TextBehavior carrying the same text ID, and keeps it hidden
	/// until ShowList places it.
	/// </summary>
	public void AddUpsellItem()
	{
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		
		Transform trans = pool.Spawn(PrefabBoardItem);
		UpsellItem = trans.GetComponent<BoardItem>();
		UpsellItem.BoardFile = BoardList.BOARD_UPSELL;
		UpsellItem.SpriteBoard.SetSprite(SceneMain.Instance.SpriteCollectionMain, "info");
		UpsellItem.TextBoardNumber.text = Globals.TextManager.GetText("BOARD UPSELL");
		// maxChars is set to the text length before Commit, so the mesh has room for the whole
		// string.
		UpsellItem.TextBoardNumber.maxChars = UpsellItem.TextBoardNumber.text.Length;
		UpsellItem.TextBoardNumber.Commit ();
		
		ListAllBoardItems.Add(UpsellItem);
		
		TextBehavior textBehavior = UpsellItem.TextBoardNumber.gameObject.AddComponent<TextBehavior>();
		textBehavior.TextID = "BOARD UPSELL";
		
		trans.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Adds premium-001 to premium-020, flagged as new, when standard boards are unlimited or the
	/// KulKar option is set. It then takes the upsell row out of the list, returns it to the pool
	/// and destroys its TextBehavior.
	/// </summary>
	public void AddPremiumFreeBoards()
	{
		if (!Globals.HasLimitedStandardBoards() || Globals.TheOptions.KulKar)
		{
			SpawnPool pool = PoolManager.Pools["PoolMain"];
			SetupListsCode(pool, 0, BoardList.NUM_PREMIUM_FREE, "premium/premium-", false, true, true);
			
			// Remove the promo item some boards are added
			if (UpsellItem != null && ListAllBoardItems.Contains(UpsellItem))
			{
				ListAllBoardItems.Remove(UpsellItem);
				pool.Despawn(UpsellItem.trans);
				Destroy(UpsellItem.TextBoardNumber.GetComponent<TextBehavior>());
				UpsellItem = null;
			}
		}
	}
	
	public void AddPremiumBoards()
	{
		// Runs for the KulKar option, full registration or trial mode. It sets addedPremium, so
		// ShowList does not call it again.
		if (Globals.TheOptions.KulKar || NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Full || Globals.IsTrialMode())
		{
			SpawnPool pool = PoolManager.Pools["PoolMain"];
			SetupListsCode(pool, BoardList.NUM_PREMIUM_FREE, BoardList.NUM_PREMIUM, "premium/premium-", false, true, false);
			
			// Remove the promo item some boards are added
			if (UpsellItem != null && ListAllBoardItems.Contains(UpsellItem))
			{
				ListAllBoardItems.Remove(UpsellItem);
				pool.Despawn(UpsellItem.trans);
				Destroy(UpsellItem.TextBoardNumber.GetComponent<TextBehavior>());
				UpsellItem = null;
			}
			
			addedPremium = true;
		}
	}
	
	public void AddPromoCodeBoards()
	{
		// Runs only without the KulKar option, with a promo code, and only once because of
		// addedPromoCode.
		if (!Globals.TheOptions.KulKar && Globals.HasPromoCode() && !addedPromoCode)
		{
			SpawnPool pool = PoolManager.Pools["PoolMain"];
			SetupListsCode(pool, 0, BoardList.NUM_PROMOCODE, "premium/premium-", false, true, false);
			
			// Remove the promo item some boards are added
			if (UpsellItem != null && ListAllBoardItems.Contains(UpsellItem))
			{
				ListAllBoardItems.Remove(UpsellItem);
				pool.Despawn(UpsellItem.trans);
				Destroy(UpsellItem.TextBoardNumber.GetComponent<TextBehavior>());
				UpsellItem = null;
			}
			
			addedPromoCode = true;
		}
	}
	
	public void AddNewBoards()
	{
		if (!Globals.HasLimitedStandardBoards() || Globals.TheOptions.KulKar)
		{
			SpawnPool pool = PoolManager.Pools["PoolMain"];
			// New boards are numbered and flagged IsNew, so their label carries the NEW BOARD
			// suffix until they are completed.
			SetupListsCode(pool, 0, BoardList.NUM_NEW, "new/new-", false, true, true);
		}
	}
	
	/// <summary>
	/// Each call with DidRate set spawns another NUM_RATE rate boards at the end of
	/// ListAllBoardItems.
	/// </summary>
	public void AddRateBoards(bool ratedJustNow)
	{
		// Add the compliment boards if a rating for the app has been earned
		if (Globals.TheOptions.DidRate)
		{
			SpawnPool pool = PoolManager.Pools["PoolMain"];
			SetupListsCode(pool, 0, BoardList.NUM_RATE, "rate/rate-",  false, true, false);
		}
		
		if (ratedJustNow && UpsellItem != null)
		{
			// Adding in the board like this will move it to the very end of the list
			ListAllBoardItems.Remove(UpsellItem);
			ListAllBoardItems.Add(UpsellItem);
		}
	}
	
	/// <summary>
	/// DayOfYear runs from 1 to 366. Day 95 gives index 5 (file daily-006), and day 90 gives index
	/// 0.
	/// </summary>
	private int GetTodaysDailyBoard()
	{
		DateTime now = DateTime.Now;
		return now.DayOfYear % BoardList.NUM_DAILY;
	}
	
	/// <summary>
	/// Spawns one hidden item for each index from startFrom to count - 1, with file path plus the
	/// one-based index padded to three digits. The sprite name strips the folder prefix and turns
	/// any remaining slash into a dash, e.g. "premium/premium-005" becomes "premium-005".
	/// increaseCounter decides whether the board number advances, and isNew marks the item as new.
	/// </summary>
	private void SetupListsCode(SpawnPool pool, int startFrom, int count, string path, bool isDailyExclusive, bool increaseCounter, bool isNew)
	{
		// Used only to delete the saved keys of daily boards that are not today's.
		NorvitiaSave save = new NorvitiaSave();
		tk2dFontData font = (Globals.GameLanguage == eLanguage.eENGLISH) ? SceneMain.Instance.FontNormal : SceneMain.Instance.FontNormal26;
		int todaysBoard = GetTodaysDailyBoard();
		
		for (int i = startFrom; i < count; i++)
		{
			Transform trans = pool.Spawn(PrefabBoardItem);
			BoardItem boardItem = trans.GetComponent<BoardItem>();
			
			boardItem.BoardFile = path + (i + 1).ToString().PadLeft(3, '0');
			// All daily-exclusive items share one number, because that pass does not advance the
			// counter. Their label is replaced further down anyway.
			boardItem.BoardNumber = this.numAddedBoards + 1;
			boardItem.SpriteBoard.SetSprite(SceneMain.Instance.SpriteCollectionBoards, boardItem.BoardFile.Replace("standard/", string.Empty).Replace("premium/", string.Empty).Replace("daily/", string.Empty).Replace("rate/", string.Empty).Replace("new/", string.Empty).Replace("/", "-"));
			
			boardItem.TextBoardNumber.text = boardItem.BoardNumber.ToString();
			boardItem.IsNew = isNew;
			
			if (boardItem.IsNew && !boardItem.Completed)
			{
				boardItem.TextBoardNumber.text = boardItem.TextBoardNumber.text + " ^cFF0F" + Globals.TextManager.GetText("NEW BOARD");
			}
			
			boardItem.TextBoardNumber.maxChars = boardItem.TextBoardNumber.text.Length;
			boardItem.TextBoardNumber.Commit();
			
			boardItem.IsDailyExclusive = isDailyExclusive;
			// All daily exclusives are kept so they can be found by path or index, but only
			// today's enters the displayed list.
			if (isDailyExclusive)
			{
				ListDailyExclusiveItems.Add(boardItem);
				if (i == todaysBoard)
				{
					DailyItem = boardItem;
					ListAllBoardItems.Add(boardItem);
				}
			}
			else
				ListAllBoardItems.Add(boardItem);
			
			if (increaseCounter)
				this.numAddedBoards ++;
			
			// Items stay inactive until ShowList parents and shows them.
			trans.gameObject.SetActive(false);
			
			if (isDailyExclusive)
			{
				if (boardItem.Completed)
				{
					boardItem.TextBoardNumber.text = Globals.TextManager.GetText("daily exclusive") ;
				}
				else
				{
					boardItem.TextBoardNumber.text = Globals.TextManager.GetText("daily exclusive") + "\n" + Globals.TextManager.GetText("only available today") ;
				}
				boardItem.TextBoardNumber.font = font;
				boardItem.TextBoardNumber.maxChars = boardItem.TextBoardNumber.text.Length;
				boardItem.TextBoardNumber.Commit();
					
				// Deletes the saved progress key of every daily board other than today's, e.g.
				// "s.b.daily-daily-006" for daily/daily-006.
				if (i != todaysBoard)
				{
					string fileName = boardItem.BoardFile.Replace("/", "-");
					save.DeleteKey("s.b." + fileName);
				}
			}
		}
	}

	/// <summary>
	/// Applies the language font to the panel's button labels, skipping null slots and committing
	/// only labels whose font changed. The upsell label's font is set without a Commit.
	/// </summary>
	public void SetFont()
	{
		tk2dFontData font = (Globals.GameLanguage == eLanguage.eENGLISH) ? SceneMain.Instance.FontNormal : SceneMain.Instance.FontNormal26;
		
		foreach (tk2dTextMesh text in LabelButtons)
		{
			if (text == null) continue;
			
			if (text.font != font)
			{
				text.font = font;
				text.Commit();
			}
		}
		
		if (UpsellItem != null)
			UpsellItem.TextBoardNumber.font = font;
	}
	
	/// <summary>
	/// Returns the position in ListDailyExclusiveItems, which matches the zero-based daily index in
	/// the file number, or -1 if the item is absent.
	/// </summary>
	public int GetDailyExclusiveBoardIndex(BoardItem theBoard)
	{
		for (int i = 0; i < ListDailyExclusiveItems.Count; i ++)
		{
			if (ListDailyExclusiveItems[i] == theBoard)
				return i;
		}
		
		return -1;
	}
	
	/// <summary>
	/// Matches on the full path, such as "daily/daily-006", and returns null when nothing matches.
	/// </summary>
	public BoardItem FindDailyExclusiveBoard(string thePath)
	{
		for (int i = 0; i < ListDailyExclusiveItems.Count; i ++)
		{
			BoardItem boardItem = ListDailyExclusiveItems[i];
			if (boardItem.BoardFile == thePath)
				return boardItem;
		}

		return null;
	}
	
	/// <summary>
	/// Counts the items in ListAllBoardItems with all three stars set, so daily boards of other
	/// days never count.
	/// </summary>
	public int CountNumAllStarsCompletedBoards()
	{
		int num = 0;
		for(int i = 0; i < ListAllBoardItems.Count; i++)
		{
			BoardItem boardItem = ListAllBoardItems[i];
			if(boardItem.CompletedStars[0] && boardItem.CompletedStars[1] && boardItem.CompletedStars[2])
			{
				num++;
			}
		}
		return num;
	}
	
	/// <summary>
	/// Finds the first item with this file in ListAllBoardItems. If none matches, CurrentBoardItem
	/// keeps its old value and the index becomes the list count. The index comes from
	/// ListAllBoardItems, not the filtered list, and values up to 3 become 0.
	/// </summary>
	public void SetCurrentBoard(string file)
	{
		int i = 0;
		for (i = 0; i < ListAllBoardItems.Count; i ++)
		{
			BoardItem boardItem = ListAllBoardItems[i];
			if (boardItem.BoardFile == file)
			{
				CurrentBoardItem = boardItem;
				break;
			}
		}
		
		MarkSelectedBoard();
		
		LastScrollbarIndex = i;
		if (i <= 3)
		{
			LastScrollbarIndex = 0;
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	
	public void Load(bool checkIcloud)
	{
		// Setup runs on the first Load, so items exist before their saved state is read.
		if (!hasRunSetup)
			Setup();
		
		for (int i = 0; i < ListAllBoardItems.Count; i ++)
		{
			BoardItem boardItem = ListAllBoardItems[i];
			boardItem.Load(checkIcloud);
		}
	}
	
///////////////////////////////////////////////////////////////////////////////
	
	public void Save()
	{
		for (int i = 0; i < ListAllBoardItems.Count; i ++)
		{
			BoardItem boardItem = ListAllBoardItems[i];
			boardItem.Save();
		}
	}
	
	/// <summary>
	/// Resets each listed board and its saved data. Daily-exclusive items of other days are not in
	/// this list.
	/// </summary>
	public void ClearBoards()
	{
		for (int i = 0; i < ListAllBoardItems.Count; i ++)
		{
			BoardItem boardItem = ListAllBoardItems[i];
			boardItem.ClearBoard();
			boardItem.ClearSave();
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	
	static Comparison<BoardItem> COMPARISON_SORT_ON_STARS = (BoardItem a, BoardItem b) => {
		// Sorts in ascending order by completed stars, then by board number. A 1-star board comes
		// before a 3-star one, and board 4 comes before board 9 when their stars are equal.
		int result = a.GetNumCompletedStars().CompareTo(b.GetNumCompletedStars());
		if (result != 0)
			return result;
		
		return a.BoardNumber.CompareTo(b.BoardNumber);
	};
	
	///////////////////////////////////////////////////////////////////////////////
	
	public void ShowList(Board.LIST_TYPE theListType)
	{
		this.ListType = theListType;
		
		// Adds the premium boards after setup if the KulKar option was turned on later.
		// addedPremium keeps this to one pass.
		if (!addedPremium && Globals.TheOptions.KulKar)
		{
			AddPremiumBoards();
		}
		
		// Stops any scroll movement before the rows are moved.
		this.ScrollableArea.StopScrolling();
		
		// Hides all six tab sprites, then shows the selected sprite for the active filter and the
		// plain sprites for the other two.
		this.SpriteButtonListAll.gameObject.SetActive(false);
		this.SpriteButtonListFinished.gameObject.SetActive(false);
		this.SpriteButtonListUnfinished.gameObject.SetActive(false);
		this.SpriteSelectedButtonListAll.gameObject.SetActive(false);
		this.SpriteSelectedButtonListFinished.gameObject.SetActive(false);
		this.SpriteSelectedButtonListUnfinished.gameObject.SetActive(false);
		
		if (this.ListType == Board.LIST_TYPE.ALL)
		{
			this.SpriteSelectedButtonListAll.gameObject.SetActive(true);
			this.SpriteButtonListFinished.gameObject.SetActive(true);
			this.SpriteButtonListUnfinished.gameObject.SetActive(true);
		}
		else if (this.ListType == Board.LIST_TYPE.FINISHED)
		{
			this.SpriteSelectedButtonListFinished.gameObject.SetActive(true);
			this.SpriteButtonListAll.gameObject.SetActive(true);
			this.SpriteButtonListUnfinished.gameObject.SetActive(true);
		}
		else if (this.ListType == Board.LIST_TYPE.UNFINISHED)
		{
			this.SpriteSelectedButtonListUnfinished.gameObject.SetActive(true);
			this.SpriteButtonListAll.gameObject.SetActive(true);
			this.SpriteButtonListFinished.gameObject.SetActive(true);
		}
		
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		
		this.ListCurrentBoardItems.Clear();
		
		for (int i = 0; i < this.ListAllBoardItems.Count; i ++)
		{
			BoardItem boardItem = ListAllBoardItems[i];
			
			if (ListType == Board.LIST_TYPE.ALL)
			{
				this.ListCurrentBoardItems.Add(boardItem);
			}
			else if (ListType == Board.LIST_TYPE.FINISHED && boardItem.Completed)
			{
				this.ListCurrentBoardItems.Add(boardItem);
			}
			else if (ListType == Board.LIST_TYPE.UNFINISHED && !boardItem.Completed)
			{
				this.ListCurrentBoardItems.Add(boardItem);
			}
			else
			{
				// Rows left out by the filter go back under the pool's transform and are hidden,
				// so only the rows laid out below stay visible.
				boardItem.trans.parent = pool.transform;
				boardItem.trans.gameObject.SetActive(false);
			}
		}
		
		// The daily and upsell rows are taken out before sorting, so they keep fixed places
		// instead of sorting among the numbered boards.
		if (Globals.TheOptions.SortOnStars)
		{
			bool upsellFirst = false;
			bool upsellListed = false;
			
			// remove the daily and promo boards
			if (DailyItem != null)
				this.ListCurrentBoardItems.Remove(DailyItem);
			
			if (UpsellItem != null)
			{
				// The upsell item goes back after sorting only if the filter listed it: to the front
				// if it was among the first five entries, otherwise to the end, which keeps its place
				// at the top or bottom of the list.
				upsellFirst = (ListCurrentBoardItems.IndexOf(UpsellItem) < 5);
				upsellListed = this.ListCurrentBoardItems.Remove(UpsellItem);
			}
			
			// List<T>.Sort is not stable, so ties in stars are settled by board number.
			this.ListCurrentBoardItems.Sort(COMPARISON_SORT_ON_STARS);
			
			// add the daily and promo boards to the front again afterwards
			if (DailyItem != null)
			{
				// The daily row returns to the top only if it passes the current filter.
				if ((ListType == Board.LIST_TYPE.FINISHED && DailyItem.Completed) ||
					(ListType == Board.LIST_TYPE.UNFINISHED && !DailyItem.Completed) ||
					ListType == Board.LIST_TYPE.ALL)
				
					this.ListCurrentBoardItems.Insert(0, DailyItem);
			}
			
			if (upsellListed)
				this.ListCurrentBoardItems.Insert((upsellFirst) ? 0 : this.ListCurrentBoardItems.Count, UpsellItem);
		}
		
		tk2dFontData fontNormal = (Globals.GameLanguage == eLanguage.eENGLISH) ? SceneMain.Instance.FontNormal : SceneMain.Instance.FontNormal26;
		// Y offset of the next row, lowered by ITEM_HEIGHT after each row.
		float counter = 0f;
		
		for (int i = 0; i < this.ListCurrentBoardItems.Count; i ++)
		{
			BoardItem boardItem = ListCurrentBoardItems[i];

			boardItem.trans.parent = this.TransformListParent;
			// Names rows by position, e.g. row 7 becomes "Item-007".
			boardItem.trans.name = "Item-" + i.ToString().PadLeft(3, '0');
			boardItem.trans.localPosition = new Vector3(0f, counter, 0f);
			boardItem.trans.gameObject.SetActive(true);
			
			boardItem.SpriteBackground.color = (i % 2 == 0) ? ITEM_UNSELECTED_1 : ITEM_UNSELECTED_2;
			boardItem.SpriteBackground.gameObject.SetActive((i % 2 == 0));
			
			// The daily row is rebound to today's file each time the list is shown. After the day
			// changes it points at the new board, and its completion, time and stars are reset.
			if (boardItem.IsDailyExclusive)
			{
				this.DailyItem = boardItem;
				
				int todaysBoard = GetTodaysDailyBoard();
				string oldFile = boardItem.BoardFile;
				boardItem.BoardFile = BoardList.PATH_DAILY + (todaysBoard + 1).ToString().PadLeft(3, '0');
				boardItem.SpriteBoard.SetSprite(SceneMain.Instance.SpriteCollectionBoards, boardItem.BoardFile.Replace("standard/", string.Empty).Replace("premium/", string.Empty).Replace("daily/", string.Empty).Replace("rate/", string.Empty).Replace("new/", string.Empty).Replace("/", "-"));
				
				if (boardItem.BoardFile != oldFile)
				{
					boardItem.Completed = false;
					boardItem.CompletedTime = -1;
					boardItem.CompletedStars[0] = false;
					boardItem.CompletedStars[1] = false;
					boardItem.CompletedStars[2] = false;
				}
			}
			
			// Rebuilds the number label, which undoes any daily text set earlier. Daily rows get
			// their text again below.
			if (boardItem.BoardFile != BoardList.BOARD_UPSELL)
			{
				boardItem.TextBoardNumber.text = boardItem.BoardNumber.ToString();
				
				if (boardItem.IsNew && !boardItem.Completed)
				{
					boardItem.TextBoardNumber.text = boardItem.TextBoardNumber.text + " ^cFF0F" + Globals.TextManager.GetText("NEW BOARD");
				}
				
				boardItem.TextBoardNumber.maxChars = boardItem.TextBoardNumber.text.Length;
				boardItem.TextBoardNumber.Commit();
			}
			
			if (boardItem.Completed)
			{
				// Best time shown as minutes:seconds, e.g. 125 gives "02:05".
				boardItem.TextBestTime.text = string.Format("{0:00}:{1:00}", boardItem.CompletedTime / 60, boardItem.CompletedTime % 60);
				boardItem.TextBestTime.maxChars = boardItem.TextBestTime.text.Length;
				boardItem.TextBestTime.Commit();
				
				boardItem.SpriteClock.gameObject.SetActive(true);
				boardItem.SpriteStar1.gameObject.SetActive(true);
				boardItem.SpriteStar2.gameObject.SetActive(true);
				boardItem.SpriteStar3.gameObject.SetActive(true);
				
				boardItem.SpriteStar1.SetSprite((boardItem.CompletedStars[0]) ? "star-list-on" : "star-list-off");
				boardItem.SpriteStar2.SetSprite((boardItem.CompletedStars[1]) ? "star-list-on" : "star-list-off");
				boardItem.SpriteStar3.SetSprite((boardItem.CompletedStars[2]) ? "star-list-on" : "star-list-off");
			}
			else
			{
				boardItem.TextBestTime.text = string.Empty;
				boardItem.TextBestTime.maxChars = boardItem.TextBestTime.text.Length;
				boardItem.TextBestTime.Commit();
				
				boardItem.SpriteClock.gameObject.SetActive(false);
				boardItem.SpriteStar1.gameObject.SetActive(false);
				boardItem.SpriteStar2.gameObject.SetActive(false);
				boardItem.SpriteStar3.gameObject.SetActive(false);
			}
			
			// Daily rows always show a background in the daily colour, overriding the alternating
			// pattern.
			if (boardItem.IsDailyExclusive)
			{
				boardItem.SpriteBackground.color = ITEM_DAILY;
				boardItem.SpriteBackground.gameObject.SetActive(true);
				
				if (boardItem.Completed)
				{
					boardItem.TextBoardNumber.text = Globals.TextManager.GetText("daily exclusive");
				}
				else
				{
					boardItem.TextBoardNumber.text = Globals.TextManager.GetText("daily exclusive") + "\n" + Globals.TextManager.GetText("only available today");
				}
				boardItem.TextBoardNumber.font = fontNormal;
				boardItem.TextBoardNumber.maxChars = boardItem.TextBoardNumber.text.Length;
				boardItem.TextBoardNumber.Commit();
				
				// Scales the label to 0.6 when the board is completed and
				// Globals.IsAspectRatio43andSmall() holds. Otherwise it restores full scale in
				// case an earlier pass shrank it.
				if (boardItem.Completed && Globals.IsAspectRatio43andSmall())
					boardItem.TextBoardNumber.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				else
					boardItem.TextBoardNumber.transform.localScale = Vector3.one;
			}
			
			if (boardItem.BoardFile == BoardList.BOARD_UPSELL)
			{
				// show the background of the promo board
				boardItem.SpriteBackground.color = ITEM_PROMO;
				boardItem.SpriteBackground.gameObject.SetActive(true);
			}
			
			counter -= BoardList.ITEM_HEIGHT;
		}
		
		// Content length is rows times 60 plus 47, e.g. 10 rows give 647.
		this.ScrollableArea.ContentLength = BoardList.ITEM_HEIGHT * ListCurrentBoardItems.Count + 47;
		
		this.ScrollableArea.VisibleAreaLength = SceneMain.Instance.tk2dCameraGame.ScreenExtents.height - BoardList.LIST_OFFSET;
		// Offsets the content so row LastScrollbarIndex sits two rows below the top. Index 7 gives
		// 300, and indices 0 and 1 give 0.
		ScrollableArea.contentContainer.transform.SetY(BoardList.ITEM_HEIGHT * ((LastScrollbarIndex <= 1) ? 0 : (LastScrollbarIndex - 2)));
		ScrollableArea.UpdateScrollbarPosition();
		
		// Sets the wheel-scroll fraction to 25 over the content length, e.g. 25/647 for 10 rows.
		this.Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 25f / ScrollableArea.ContentLength;
		
		// Runs last, so the selected row's red background overrides the alternating colour set
		// above.
		this.MarkSelectedBoard();
	}
	
	/// <summary>
	/// Ignored while the panel is hiding unless forceOpen is set. The upsell row triggers the
	/// upgrade action. If a game is playing and its timer has started, a yes/no box asks first and
	/// the reply callback loads the remembered item; otherwise the board loads at once.
	/// </summary>
	public void SelectedBoard(BoardItem boardItem, bool forceOpen)
	{
		if (!forceOpen && this.PanelState == PANEL_STATE.HIDING)
			return;
		
		if (boardItem.BoardFile == BOARD_UPSELL)
		{
			SceneMain.Instance.TheGameMenuBehaviour.ButtonUpgrade();
		}
		else if (SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING && SceneMain.Instance.TheBoard.StartedTime)
		{
			this.MessageBoxBoardItem = boardItem;
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, Globals.TextManager.GetText("message load board"), Globals.TextManager.GetText("Yes"), Globals.TextManager.GetText("No"), string.Empty, MessageBoxLoadBoardReply);
		}
		else
		{
			this.LoadBoard(boardItem);
		}
	}
	
	private void LoadBoard(BoardItem boardItem)
	{
		// This becomes -1 when the item is not in the filtered list.
		this.LastScrollbarIndex = ListCurrentBoardItems.IndexOf(boardItem);
		this.CurrentBoardItem = boardItem;
		this.MarkSelectedBoard();
		SceneMain.Instance.TheBoard.Show();
		SceneMain.Instance.TheBoard.CreateBoard(boardItem.BoardFile, false);
		
		// Activate board
		if (this.PanelState == PANEL_STATE.SHOWING)
		{
			this.Hide(true);
			
			SceneMain.Instance.TheGameMenuBehaviour.DeactivateActiveButton();
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		}
		
		// show the board graphic in bottom left
		if (SceneMain.Instance.CurrentLeftPanel != null && SceneMain.Instance.CurrentLeftPanel.PanelState == PANEL_STATE.SHOWING)
			SceneMain.Instance.CurrentLeftPanel.Activate();

		SceneMain.Instance.TransformPanelRightStartup.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only a confirm loads the stored item. Any other result leaves MessageBoxBoardItem set.
	/// </summary>
	public void MessageBoxLoadBoardReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			this.LoadBoard(this.MessageBoxBoardItem);
			this.MessageBoxBoardItem = null;
		}
	}
	
	/// <summary>
	/// Paints only the current row. The previous selection gets its normal colour back from the
	/// next ShowList.
	/// </summary>
	public void MarkSelectedBoard()
	{
		if (this.CurrentBoardItem != null)
		{
			this.CurrentBoardItem.SpriteBackground.color = ITEM_SELECTED;
			this.CurrentBoardItem.SpriteBackground.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Switches to the unfiltered list, which also resets the scroll, and finds the current board
	/// again in it, then opens the following row with forceOpen. With 5 rows and the current one at
	/// index 4, the index moves to 5 and wraps to 0; if row 0 is the upsell row, it moves on to 1.
	/// </summary>
	public void SelectNextBoard()
	{
		int index = -1;
		
		if (CurrentBoardItem != null)
		{
			string current = CurrentBoardItem.BoardFile;
			ButtonListAll();
			
			SetCurrentBoard(current);
		}
		
		// After the tutorial, play continues at the first real board: starting from the last item,
		// the step below wraps to the first and skips the upsell item if it leads the list.
		if (CurrentBoardItem == this.TutorialBoardItem)
		{
			index = this.ListCurrentBoardItems.Count - 1;
		}
		else if (CurrentBoardItem != null)
		{
			index = this.ListCurrentBoardItems.IndexOf(CurrentBoardItem);
		}
		
		if (index != -1)
		{
			index += 1;
			
			if (index >= this.ListCurrentBoardItems.Count)
				index = 0;
			
			// dont show the promo item when going through the open next board, but only for the standard boards
			if (ListCurrentBoardItems[index] != null && ListCurrentBoardItems[index].BoardFile == BOARD_UPSELL)
			{
				index += 1;
				if (index >= this.ListCurrentBoardItems.Count)
					index = 0;
			}
			
			this.SelectedBoard(this.ListCurrentBoardItems[index], true);
			// Rows up to index 3 scroll back to the top.
			this.LastScrollbarIndex = index;
			
			if (index <= 3)
			{
				this.LastScrollbarIndex = 0;
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	
	public void ButtonListAll()
	{
		// Each tab button resets the scroll to the top before filtering.
		this.LastScrollbarIndex = 0;
		this.ShowList(Board.LIST_TYPE.ALL);
	}
	
	public void ButtonListFinished()
	{
		this.LastScrollbarIndex = 0;
		this.ShowList(Board.LIST_TYPE.FINISHED);
	}
	
	public void ButtonListUnfinished()
	{
		this.LastScrollbarIndex = 0;
		this.ShowList(Board.LIST_TYPE.UNFINISHED);
	}
	
	///////////////////////////////////////////////////////////////////////////////
}
