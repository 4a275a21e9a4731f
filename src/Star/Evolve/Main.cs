/*
 * Drives the main idle-game panel. OnInit caches the model, the three tab buttons and the
 * scrolling upgrade list. It binds money, era and level events to refresh methods and starts a
 * once-per-second timer that adds TotalSpeed money. CardCellUpdate draws each list cell: it reads
 * the current era's upgrade data and the player's level for it, works out how many levels the
 * current multiplier would buy and their total cost, and wires the buy button to CMD_UpLevel.
 * ShowMultiply cycles the multiplier, and screen taps spawn a floating icon that awards one money
 * when its tween ends.
 */
using System.Linq;
using DG.Tweening;
using Model;
using QFramework;
using SDATA;
using UnityEngine;
using UnityEngine.UI;


namespace Star.Evolve
{
	// Generate Id:7e7a2f73-1244-43ef-a942-861d3a9ca652
	public class Main : UIPanel, IController
	{
		public const string Name = "Main";

		[SerializeField] public RectTransform EraBg;
		[SerializeField] public RectTransform btns;
		[SerializeField] public RectTransform list_0;
		[SerializeField] public Image tmp0;
		[SerializeField] public RectTransform UpObj;
		[SerializeField] public Image UpIcon;
		[SerializeField] public Text    UpText;
		[SerializeField] public Image headImg;
		[SerializeField] public Button head;
		[SerializeField] public Image ProgressBar;
		[SerializeField] public Text progress;
		[SerializeField] public Text NowEra;
		[SerializeField] public Text NextEra;
		[SerializeField] public Image icon;
		[SerializeField] public Text count;
		[SerializeField] public Text speed;
		[SerializeField] public Button BtnMultiply;
		[SerializeField] public Text TextMultiply;
		[SerializeField] public Button BtnSlot;
		[SerializeField] public Button BtnSheep;
		[SerializeField] public Image Click;
		[SerializeField] public Image ClickIcon;

		/// <summary>
		/// Nulls each serialized UI reference and the panel data.
		/// </summary>
		protected override void ClearUIComponents()
		{
			EraBg = null;
			btns = null;
			list_0 = null;
			tmp0 = null;
			UpObj = null;
			UpIcon = null;
			UpText = null;
			headImg = null;
			head = null;
			ProgressBar = null;
			progress = null;
			NowEra = null;
			NextEra = null;
			icon = null;
			count = null;
			speed = null;
			BtnMultiply = null;
			TextMultiply = null;
			BtnSlot = null;
			BtnSheep = null;
			Click = null;
			ClickIcon = null;
			
			mData = null;
		}
		
		public MainData Data => mData;
		
		private MainData mPrivateData = null;

		/// <summary>
		/// Index of the highlighted tab, set only by InitMarks.
		/// </summary>
		private int nowMark;
		private ScrollGridVertical develop;
		private GameModel gameModel;
		/// <summary>
		/// Current buy multiplier: 1, 10 or 100 levels per purchase, or 0 for the max mode that
		/// buys as many levels as money allows up to level 100; it starts at 0, and the
		/// ShowMultiply call in OnInit moves it to 1.
		/// </summary>
		private int nowMultiply;

		
		/// <summary>
		/// Lazily creates an empty MainData on first read; the setter also stores the value in the
		/// inherited mUIData so both fields hold the same object.
		/// </summary>
		private MainData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new MainData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
		
		protected override void OnInit(IUIData uiData = null)
		{
			// Any data that is not a MainData, including null, is replaced by a fresh MainData.
			mData = uiData as MainData ?? new MainData();
			gameModel = this.GetModel<GameModel>();
			// The three tab GameObjects must be cached here before InitMarks runs, since InitMarks
			// reads every entry of marks.
			for (var i = 0; i < 3; i += 1)
			{
				marks[i] = btns.Find("btn_" + i).gameObject;
			}

			// develop must be assigned before ShowMultiply and ShowEraInfo, because both call
			// RefreshAllCells on it.
			develop = list_0.GetComponent<ScrollGridVertical>();
			ShowMultiply();
			
			count.text = CodeHelper.SetTextNumberPub(gameModel.Money);
			// These event handlers are unregistered when this GameObject is destroyed, not in
			// OnClose.
			this.RegisterEvent<Event_MoneyChanged>(e =>
			{
				count.text = CodeHelper.SetTextNumberPub(gameModel.Money);
			}).UnRegisterWhenGameObjectDestroyed(gameObject);
			
			RefreshSpeedInfo();
			
			ShowEraInfo();
			this.RegisterEvent<Event_EraChanged>(e =>
			{
				ShowEraInfo();
			}).UnRegisterWhenGameObjectDestroyed(gameObject);
			
			
			// Runs after ShowEraInfo because ShowEraInfo hides BtnSheep and this may show it
			// again; an era change alone leaves BtnSheep hidden until the next level change.
			ShowLvChangeInfo();
			this.RegisterEvent<Event_LvChanged>(e =>
			{
				ShowLvChangeInfo();
			}).UnRegisterWhenGameObjectDestroyed(gameObject);
			
			InitMarks();

			
			// The cell callback is attached before the count is set to 10, so the listener is in
			// place when the ten cells are set up.
			develop.AddCellListener(CardCellUpdate);
			develop.SetCellCount(10);
			
			
			BtnSlot.onClick.AddListener(() =>
			{
				WindowManager.Instance.OpenUI<Slots>();
			});
			BtnMultiply.onClick.AddListener(ShowMultiply);
			// The method is named by string, so renaming EverySecond stops the timer without a
			// compile error; the first call comes after 1 second, then one every second.
			InvokeRepeating("EverySecond", 1,1);
			//头像设置
			head.onClick.AddListener(() =>
			{
				WindowManager.Instance.OpenUI<UI_Setting>();
			});
		}

		/// <summary>
		/// Each press moves the multiplier from 0 to 1, then 10, then 100, then back to 0, where 0
		/// shows the max label; any other value matches no case and stays unchanged.
		/// </summary>
		private void ShowMultiply()
		{
			switch (nowMultiply)
			{
				case 0:
					nowMultiply = 1;
					TextMultiply.text = "×1";
					break;
				case 1:
					nowMultiply = 10;
					TextMultiply.text = "×10";
					break;
				case 10:
					nowMultiply = 100;
					TextMultiply.text = "×100";
					break;
				case 100:
					nowMultiply = 0;
					TextMultiply.text = "最大";
					break;
			}
			develop.RefreshAllCells();
		}

		/// <summary>
		/// x and y are compared with Click's localPosition, so they must be in the same local space
		/// as Click; taps below Click's height are ignored.
		/// </summary>
		public void ScreenClick(float x, float y)
		{
			if (y < Click.transform.localPosition.y)
			{
				return;
			}
			// The clone is reparented under Click's parent, snapped to scale 1, placed at the tap
			// and floated 200 units up over half a second.
			GameObject clone = Instantiate(Click.gameObject, Click.gameObject.transform.position, Click.gameObject.transform.rotation);
			clone.gameObject.transform.parent = Click.gameObject.transform.parent;
			clone.gameObject.transform.DOScale (1,0);
			clone.LocalPosition(x, y);
			clone.SetActive(true);
			clone.transform.DOLocalMoveY(clone.transform.localPosition.y+200,0.5f).OnComplete(() =>
			{
				// Money is added only when the tween completes, so each tap awards 1 half a second
				// after it happens.
				this.SendCommand(new CMD_AddMoney(1));
				clone.SetActive(false);
				clone.DestroySelf();
			});
		}

		/// <summary>
		/// Whenever the check passes, this shows BtnSheep and opens the challenge notice right
		/// away; it runs on init and on every level change.
		/// </summary>
		private void ShowLvChangeInfo()
		{
			var sum = gameModel.UpItems.Values.Sum(v => v.level);
			// With integer levels this is true once all levels sum to 1000 or more, for example 10
			// items at level 100.
			if ((sum  / 1000) > 0)
			{
				BtnSheep.gameObject.SetActive(true);
				// Listeners are cleared first because this runs on every level change and would
				// otherwise stack duplicate handlers.
				BtnSheep.onClick.RemoveAllListeners();
				BtnSheep.onClick.AddListener(() =>
				{
					WindowManager.Instance.OpenUI<NoticeTips>(new NoticeTipsData()
					{
						type = 1,
						title = "进化挑战",
						content = "恭喜您可以踏上进化之路,是否立即开始挑战来推动时代进化?",
						yesCommand = new CMD_StartSheep(),
						noCommand = new CMD_CloseNoticeTips(),
					});
				});
				
				WindowManager.Instance.OpenUI<NoticeTips>(new NoticeTipsData()
				{
					type = 1,
					title = "进化挑战",
					content = "恭喜您可以踏上进化之路,是否立即开始挑战来推动时代进化?",
					yesCommand = new CMD_StartSheep(),
					noCommand = new CMD_CloseNoticeTips(),
				});
			}
			else
			{
				BtnSheep.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Refreshing the cells on every tick re-evaluates affordability as money grows.
		/// </summary>
		private void EverySecond()
		{
			this.SendCommand(new CMD_AddMoney(gameModel.TotalSpeed));
			develop.RefreshAllCells();
		}

		private void ShowEraInfo()
		{
			// Activates only the era_1 to era_5 background that matches Era.Value; a value outside
			// 1 to 5 leaves all of them hidden.
			for (var i = 1; i <= 5; ++i)
			{
				EraBg.Find("era_"+i).gameObject.SetActive(gameModel.Era.Value == i);
			}
			BtnSheep.gameObject.SetActive(false);
			NowEra.text = DataEra.getData(gameModel.Era).getName();
			headImg.sprite = AtlasManager.Instance.GetIcon(DataEra.getData(gameModel.Era).getHead());
			icon.sprite    = AtlasManager.Instance.GetIcon(DataEra.getData(gameModel.Era).getIcon());
			UpIcon.sprite = AtlasManager.Instance.GetIcon(DataEra.getData(gameModel.Era).getIcon());
			ClickIcon.sprite = AtlasManager.Instance.GetIcon(DataEra.getData(gameModel.Era).getIcon());
			develop.RefreshAllCells();
		}

		private void RefreshSpeedInfo()
		{
			// Called only at init and after a purchase, so the speed text changes only then.
			speed.text = CodeHelper.SetTextNumberPub((long) gameModel.TotalSpeed) + "/秒";
		}

		private void CardCellUpdate(ScrollGridCell obj)
		{
			obj.gameObject.SetActive(true);
			// Cell index 0 maps to upgrade 1 of the current era; that upgrade's id is then the key
			// for the player's level, cost and speed in UpItems.
			var data = DataUp.getData(gameModel.Era.Value, obj.index + 1);
			//设置信息
			obj.gameObject.transform.Find("Icon").GetComponent<Image>().sprite = AtlasManager.Instance.GetIcon(data.getIcon());
			obj.gameObject.transform.Find("Name").GetComponent<Text>().text = data.getName();
			// Levels of 100 or more display as Max.
			obj.gameObject.transform.Find("Lv").GetComponent<Text>().text = "LV:" + (gameModel.UpItems[data.getId().ToString()].level < 100 ? gameModel.UpItems[data.getId().ToString()].level.ToString() : "Max");
			
			//升级效果
			var upObj = obj.gameObject.transform.Find("UpObj").gameObject;
			upObj.transform.Find("UpIcon").GetComponent<Image>().sprite = AtlasManager.Instance.GetIcon(DataEra.getData(gameModel.Era).getIcon());
			// Items never bought show no speed popup.
			if (gameModel.UpItems[data.getId().ToString()].level > 0)
			{
				obj.gameObject.transform.Find("UpObj/UpText").GetComponent<Text>().text = "+" + CodeHelper.SetTextNumberPub((long) gameModel.UpItems[data.getId().ToString()].speed);
				upObj.SetActive(true);
				// Snaps the popup to y -40, then tweens it to 40 with a random duration and delay
				// so cells do not animate in step, and hides it at the end.
				upObj.transform.DOLocalMoveY(-40, 0.0f);
				upObj.transform.DOLocalMoveY(40, RandomManager.Instance.NextFloat(0.2f) + 0.3f).SetDelay(RandomManager.Instance.NextFloat(0.5f)).OnComplete(() =>
				{
					upObj.SetActive(false);
				});
			}
			else
			{
				upObj.SetActive(false);
			}
			
			var but = obj.gameObject.transform.Find("Button").gameObject;
			but.transform.Find("speed").GetComponent<Text>().text = "+" + CodeHelper.SetTextNumberPub((long) gameModel.UpItems[data.getId().ToString()].speed) + "/秒";
			but.transform.Find("icon_money").GetComponent<Image>().sprite = AtlasManager.Instance.GetIcon(DataEra.getData(gameModel.Era).getIcon());
			
			//操作
			var lv = 0;
			// An unbought item starts from the table's base cost; after that, the stored per-item
			// cost is used.
			var cost = gameModel.UpItems[data.getId().ToString()].level == 0 ? data.getCost() : gameModel.UpItems[data.getId().ToString()].cost;
			double costs = 0;
			var money = gameModel.Money.Value;
			// Counts up to nowMultiply levels (100 in max mode), multiplying the per-level cost by
			// COST_DEFINE each step and stopping at level 100; only max mode also stops when money
			// runs out. Example: at level 95 with ×10, five levels are counted and costs is the
			// sum of five successive costs.
			for (var i = 0;i <(nowMultiply == 0? 100: nowMultiply);++i)
			{
				if (gameModel.UpItems[data.getId().ToString()].level + lv >= 100 || (nowMultiply == 0 && money < (costs + cost)))
				{
					break;
				}
				lv++;
				costs += cost;
				cost *= AppConfig.COST_DEFINE;
			}

			// In max mode with nothing affordable, the base cost is shown instead of 0.
			if ((nowMultiply == 0) && lv == 0)
			{
				costs = data.getCost();
			}
			
			but.transform.Find("cost").GetComponent<Text>().text = CodeHelper.SetTextNumberPub((long) costs);
			// Old listeners are removed because cells are redrawn repeatedly and reuse the same
			// button.
			but.GetComponent<Button>().onClick.RemoveAllListeners();
			// Fixed-multiplier modes sum the whole batch cost regardless of money, so this check
			// disables the button when the full batch is unaffordable.
			if (money >= costs && (gameModel.UpItems[data.getId().ToString()].level + lv) <= 100)
			{
				but.GetComponent<Button>().onClick.AddListener(() =>
				{
					// lv is captured from this draw, so the purchase uses the count computed when
					// the cell was last refreshed.
					this.SendCommand(new CMD_UpLevel(data.getId(), lv));
					RefreshSpeedInfo();
					develop.RefreshAllCells();
				});
				CodeHelper.SetShader(but, false);
			}
			else
			{
				CodeHelper.SetShader(but, true);
			}
		}
		
		private GameObject[] marks = new GameObject[3];

		/// <summary>
		/// Highlights tab mark and gives each other tab a handler that re-runs this method with its
		/// own index; the selected tab's button gets no handler.
		/// </summary>
		private void InitMarks(int mark = 0)
		{
			nowMark = mark;
			for (var i = 0; i < 3; ++i)
			{
				var choose = marks[i].transform.Find("choose").gameObject;
				var unchoose = marks[i].transform.Find("unchoose").gameObject;
				if (i == mark)
				{
					choose.SetActive(true);
					unchoose.SetActive(false);
					unchoose.transform.GetComponent<Button>().onClick.RemoveAllListeners();
				}
				else
				{
					choose.SetActive(false);
					unchoose.SetActive(true);
					unchoose.transform.GetComponent<Button>().onClick.RemoveAllListeners();
					// The copy is needed because a for-loop variable is shared across iterations,
					// so capturing i would make every handler call InitMarks(3).
					var i1 = i;
					unchoose.transform.GetComponent<Button>().onClick.AddListener(() =>
					{
						InitMarks(i1);
					}); 
				}
			}
		}

		
		protected override void OnOpen(IUIData uiData = null)
		{
		}
		
		protected override void OnShow()
		{
		}
		
		protected override void OnHide()
		{
		}
		
		/// <summary>
		/// Removes the tab button listeners, then drops marks and gameModel.
		/// </summary>
		protected override void OnClose()
		{
			for (var i = 0; i < 3; ++i)
			{
				marks[i].transform.Find("unchoose").GetComponent<Button>().onClick.RemoveAllListeners();
			}

			marks = null;
			gameModel = null;
		}

		/// <summary>
		/// Supplies the GameArchitecture instance that GetModel, SendCommand and RegisterEvent on
		/// this controller resolve against.
		/// </summary>
		public IArchitecture GetArchitecture()
		{
			return Architecture<GameArchitecture>.Interface;
		}
	}
}
