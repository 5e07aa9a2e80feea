/*
 * Runs the view model behind a WPF speed-trading screen. It keeps a per-second rate chart for one
 * currency, the player's bank, trade, deal and fund amounts, and the option flags for leverage
 * (IsShoulder*), fund (IsFund*) and corridor (IsHall*), and raises every change through
 * INotifyPropertyChanged. Each call to the public UpdateModel moves the chart forward one second,
 * pulls the next measurements from CacheHelper, and advances whichever of the three nine-tick
 * sequences (open, close, special deal) is active, using Index as the step counter. The commands
 * only set startLine, stopLine or specialDealOpen and push two marker points into list. Money
 * moves later, at Index 7, through OpenDealLogic, CloseDealLogic or CloseSpecialDealLogic. Fields
 * such as Index, dealID, dealWasClose, balance and the chart collections are shared between
 * UpdateModel, short-lived background threads and dispatcher callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Drawing;
using System.Windows.Input;
using Pages.Banner.SpeedTrader.Helpers;
using Integrator.States.Banner.SpeedTrader.Helpers;
using ClientServer.RenneBex;
using System.Runtime.CompilerServices;

namespace Integrator.States.Banner.SpeedTrader
{
	/// <summary>
	/// Bindable state for the trading window. Property setters raise change notifications on
	/// whatever thread assigns them, and chart collections are changed only inside DispatchService
	/// callbacks.
	/// </summary>
	public class MainWindowViewModel : INotifyPropertyChanged
	{
		#region [.Constructor.]

		/// <summary>
		/// currencyType starts at 1 and switches to the open deal's currency when one is passed, so
		/// the chart loads the deal's currency. vmUIhelper must exist before SetUpModel, because
		/// the dispatched callback in SetDailyCurrencyRate uses it. SetUpModel seeds the chart
		/// collections and flags before LoadData fills DataPoints.
		/// </summary>
		public MainWindowViewModel(List<Measurement> measurement, IList<DailyCurrencyRate> dailyCurrencyRates, TraderOpenDeal traderOpenDeal, decimal balance, decimal balls, App app)
		{
			this.balance = balance;
			this.Application = app;
			musicPlayer = MusicPlayer.Instance;
			currencyType = 1;

			if (traderOpenDeal != null)
				currencyType = traderOpenDeal.CurrencyType;

			vmUIhelper = new ViewModelUIHelper();

			SetUpModel(currencyType, dailyCurrencyRates, traderOpenDeal, balance, balls);
			LoadData(currencyType, measurement);
		}

		#endregion

		#region [.Properties.]
		
		private string infoString;
		private string infoStringBottom;
		private string serviceString;
		private string hallString;
		private string clientDateTime;
		private decimal moneyInBank;
		private decimal moneyInFund;
		private decimal currentCurrencyFund;
		private decimal lastCurrencyFund;
		private decimal defaultInTrade;
		private decimal moneyInTrade;
		private decimal moneyInDeal;
		private decimal moneyInHall;
		private decimal moneyInDealShoulder;
		/// <summary>
		/// Leverage flags. Setting 1, 10 or 100 to true clears the other two of that trio. Setting
		/// 200, 400 or 1000 clears nothing, so code that reads them in order lets the later, larger
		/// factor win.
		/// </summary>
		private bool isShoulder1;
		private bool isShoulder10;
		private bool isShoulder100;
		private bool isShoulder200;
		private bool isShoulder400;
		private bool isShoulder1000;
		/// <summary>
		/// Availability flags bound to the option controls. SetShoulderFundHallEnables recomputes
		/// them.
		/// </summary>
		private bool isShoulderEnable10;
		private bool isShoulderEnable100;
		private bool isShoulderEnable200;
		private bool isShoulderEnable400;
		private bool isShoulderEnable1000;
		/// <summary>
		/// Fund enable flags, recomputed from the bank by SetShoulderFundHallEnables and turned off
		/// while a deal opens or is restored.
		/// </summary>
		private bool isFundEnable0;
		private bool isFundEnable10;
		private bool isFundEnable100;
		private bool isFundEnable1000;
		/// <summary>
		/// Selected fund level. DrawFund checks these in the order 0, 10, 100, 1000, and the first
		/// true one decides the bar.
		/// </summary>
		private bool isFund0;
		private bool isFund10;
		private bool isFund100;
		private bool isFund1000;
		/// <summary>
		/// Selected corridor width. The setters keep at most one true by clearing the others
		/// whenever one is set.
		/// </summary>
		private bool isHall1;
		private bool isHall10;
		private bool isHall50;
		private bool isHall100;
		private bool isHallEnable1;
		private bool isHallEnable10;
		private bool isHallEnable50;
		private bool isHallEnable100;
		private decimal currentCurrencyRate;
		private string pingText;
		private string pingFullText;
		private decimal openDealMoney;
		private decimal openDealRate;
		private decimal currentDealCurrency;
		private decimal currentDealMoney;
		private decimal closeDealRate;
		private int index;
		private string traderOutput;
		private string lastTraderOutput;
		private string topDayTrader;
		private string topWeekTrader;
		private string topMonthTrader;
		/// <summary>
		/// Backing field for the chart's lower y bound. It is kept apart from the decimal minValue,
		/// which holds the newly computed daily range.
		/// </summary>
		private double minvalue;
		/// <summary>
		/// Lower y bound of the chart. Its midpoint with MaxValue is the default rate for missing
		/// points, the centre of the corridor lines and the start of the fund bar.
		/// </summary>
		public double MinValue 
		{
			get { return minvalue; }
			set 
			{
				if (value != minvalue)
				{
					minvalue = value;
					OnPropertyChanged("MinValue");
				}
			}
		}
		/// <summary>
		/// Upper y bound of the chart, paired with MinValue.
		/// </summary>
		private double maxvalue;
		public double MaxValue
		{
			get { return maxvalue; }
			set
			{
				if (value != maxvalue)
				{
					maxvalue = value;
					OnPropertyChanged("MaxValue");
				}
			}
		}

		private string closeDealTimeText;
		private decimal clientBalls;
		private string profitString;
		private string hallProfitString;
		private App Application;
		/// <summary>
		/// Set when a deal step failed or when the local clock second differs from the chart's next
		/// second. While it is true, the open, close, special-deal, MaxBet and PutMoneyInFund
		/// commands are disabled.
		/// </summary>
		public bool needSync;
		/// <summary>
		/// Daily rate ranges per currency. It is assigned inside a dispatcher callback, so it is
		/// filled only after SetDailyCurrencyRate's queued work runs.
		/// </summary>
		private IList<DailyCurrencyRate> dcrList;
		private ViewModelUIHelper vmUIhelper;
		/// <summary>
		/// Decimal daily range, widened by 0.05 on each side. MinValue and MaxValue take these
		/// values only when the new range lies wholly above or below the current one.
		/// </summary>
		private decimal minValue;
		private decimal maxValue;
		/// <summary>
		/// A value of -1 marks a lost connection. UpdateModel then shows the no-connection message,
		/// and SynchorizationMethod skips its check.
		/// </summary>
		private decimal balance;
		/// <summary>
		/// Filled each tick through the out parameters of GetNextMeasurement.
		/// </summary>
		private decimal serverBalls;
		private decimal tradersFund;
		/// <summary>
		/// True while the open sequence runs, from DoOpenDeal until Index 8 resets it.
		/// </summary>
		private bool startLine;
		/// <summary>
		/// True while a regular deal is held. It drives the live profit display and blocks
		/// recomputing the bank from balance.
		/// </summary>
		private bool startDeal;
		/// <summary>
		/// True while the close sequence runs, from DoCloseDeal until its Index 8 step.
		/// </summary>
		private bool stopLine;
		/// <summary>
		/// True while a special-deal sequence runs. It also stops the per-tick bank recompute.
		/// </summary>
		private bool specialDealOpen;
		/// <summary>
		/// Leverage factor fixed when the deal opened. It is used both for the units bought and for
		/// the stake in the profit calculation.
		/// </summary>
		private int openDealShoulderValue;
		/// <summary>
		/// -1 means no deal. A positive value means a deal opened. Values -2 to -6 select specific
		/// failure messages at Index 7 and 8, and any other non-positive value is treated as a
		/// connection failure.
		/// </summary>
		private long dealID;
		/// <summary>
		/// Set to true by a background thread at step 1 of the close sequence and read at step 7.
		/// The special-deal sequence reads it too, so it relies on the value left by the earlier
		/// close.
		/// </summary>
		private bool dealWasClose;
		/// <summary>
		/// False from 23:59:00 of the chart's next point onward. This blocks opening, MaxBet, fund
		/// deposits and special deals.
		/// </summary>
		private bool canOpenDeal;
		/// <summary>
		/// False for five seconds after balls are sent. During that time the server value does not
		/// overwrite Balls.
		/// </summary>
		private bool canSendBalls;
		private bool canSendTradersFund;
		/// <summary>
		/// True while DrawMaxBet runs on its thread. It disables the other money commands.
		/// </summary>
		private bool isMaxBet;
		private bool isPutMoneyInFund;
		/// <summary>
		/// Lets AddPoint move the fund bar. DrawFund turns it on for a nonzero fund level, and the
		/// open sequence turns it off at Index 0.
		/// </summary>
		private bool canAddPoint;
		/// <summary>
		/// Queue of output lines. UpdateModel takes one from the end each tick and refills it from
		/// SpeedTraderGlobalValues.LastProfits.
		/// </summary>
		private List<string> lastDeal;
		/// <summary>
		/// Profit of the last regular close. Special deals double it on a win and zero it on a
		/// loss, and a value of 0 disables every special-deal command.
		/// </summary>
		private decimal lastProfit;
		private decimal lastDealProfit;
		private decimal lastHallProfit;
		private bool isServerDateTimeExecute;
		private DateTime LastDateTimeExecute;
		private string BXName;
		private bool isTimerExecuting;
		/// <summary>
		/// A new thread is created and started on every UpdateModel tick to run
		/// SynchorizationMethod.
		/// </summary>
		private Thread SynchronizationThread;
		/// <summary>
		/// Measurements last returned by CacheHelper. ChangeCurrencyModel rebuilds the chart from
		/// them.
		/// </summary>
		private List<Measurement> measurements;
		private CacheHelper cacheHelper;
		private int currencyType;
		/// <summary>
		/// Fallback point at the chart midpoint, used whenever no measurement matches a timestamp.
		/// </summary>
		private Measurement defaultMeasurement;
		private MusicPlayer musicPlayer;
		/// <summary>
		/// Count of consecutive special-deal wins, from 0 to 3. Each value enables exactly one of
		/// the four special-deal commands.
		/// </summary>
		private int specialDealCounter;
		

		/// <summary>
		/// Every property setter in this region raises PropertyChanged only when the value really
		/// changes, so assigning the same value again does nothing. TraderOutput holds the line
		/// that LastTraderOutput displayed before the newest one arrived.
		/// </summary>
		public string TraderOutput 
		{
			get { return traderOutput; }
			set 
			{ 
				if(value != traderOutput)
				{
					traderOutput = value;
					OnPropertyChanged("TraderOutput");
				}
			}
		}

		public string LastTraderOutput
		{
			get { return lastTraderOutput; }
			set
			{
				if (value != lastTraderOutput)
				{
					lastTraderOutput = value;
					OnPropertyChanged("LastTraderOutput");
				}
			}
		}

		/// <summary>
		/// Leaderboard texts, filled by DrawTradersTops from the first three entries of
		/// SpeedTraderGlobalValues.MaxProfits.
		/// </summary>
		public string TopDayTrader
		{
			get { return topDayTrader; }
			set
			{
				if (value != topDayTrader)
				{
					topDayTrader = value;
					OnPropertyChanged("TopDayTrader");
				}
			}
		}

		public string TopWeekTrader
		{
			get { return topWeekTrader; }
			set
			{
				if (value != topWeekTrader)
				{
					topWeekTrader = value;
					OnPropertyChanged("TopWeekTrader");
				}
			}
		}

		public string TopMonthTrader
		{
			get { return topMonthTrader; }
			set
			{
				if (value != topMonthTrader)
				{
					topMonthTrader = value;
					OnPropertyChanged("TopMonthTrader");
				}
			}
		}

		/// <summary>
		/// Step counter of the active sequence, running from 0 to 8. GetXDealLineBackword puts the
		/// marker at x = 7 - Index, so the marker moves from 7 down to -1 over the sequence.
		/// </summary>
		public int Index
		{
			get { return index; }
			set
			{
				if (value != index)
				{
					index = value;
					OnPropertyChanged("Index");
				}
			}
		}

		/// <summary>
		/// Rate at the last regular close. It is also the target of a special deal, which wins when
		/// the rate at its step 7 is at or above this value.
		/// </summary>
		public decimal CloseDealRate 
		{
			get { return closeDealRate; }
			set 
			{ 
				if(value != closeDealRate)
				{
					closeDealRate = value;
					OnPropertyChanged("CloseDealRate");
				}
			}
		}

		/// <summary>
		/// Current value of the held units at the live rate. A nonzero value is how CanOpenDeal,
		/// CanCloseDeal and CanMaxBet tell that a deal is open.
		/// </summary>
		public decimal CurrentDealMoney
		{
			get { return currentDealMoney; }
			set
			{
				if (value != currentDealMoney)
				{
					currentDealMoney = value;
					OnPropertyChanged("CurrentDealMoney");
				}
			}
		}

		/// <summary>
		/// Units bought, equal to money times leverage divided by the opening rate, rounded to 4
		/// places. For example, 100 at leverage 10 and rate 1.2000 gives 833.3333.
		/// </summary>
		public decimal CurrentDealCurrency
		{
			get { return currentDealCurrency; }
			set
			{
				if (value != currentDealCurrency)
				{
					currentDealCurrency = value;
					OnPropertyChanged("CurrentDealCurrency");
				}
			}

		}

		public decimal OpenDealRate
		{
			get { return openDealRate; }
			set
			{
				if (value != openDealRate)
				{
					openDealRate = value;
					OnPropertyChanged("OpenDealRate");
				}
			}
		}

		public decimal OpenDealMoney
		{
			get { return openDealMoney; }
			set
			{
				if (value != openDealMoney)
				{
					openDealMoney = value;
					OnPropertyChanged("OpenDealMoney");
				}
			}
		}

		public string PingText
		{
			get { return pingText; }
			set
			{
				if (value != pingText)
				{
					pingText = value;
					OnPropertyChanged("PingText");
				}
			}
		}

		public string PingFullText
		{
			get { return pingFullText; }
			set
			{
				if (value != pingFullText)
				{
					pingFullText = value;
					OnPropertyChanged("PingFullText");
				}
			}
		}

		/// <summary>
		/// Setting this flag to true recomputes MoneyInDealShoulder and clears IsShoulder10 and
		/// IsShoulder100. Clearing them re-enters their setters with false, which skip the
		/// exclusivity branch, so the calls do not loop.
		/// </summary>
		public bool IsShoulder1
		{
			get { return isShoulder1; }
			set { if (value != isShoulder1)
				{ isShoulder1 = value;
                    if (value)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 1;
						IsShoulder10 = false;
						IsShoulder100 = false;
					}
                    OnPropertyChanged("IsShoulder1"); }
			}
		}
		/// <summary>
		/// Same pattern as IsShoulder1, using a factor of 10.
		/// </summary>
		public bool IsShoulder10
		{
			get { return isShoulder10; }
			set
			{
				if (value != isShoulder10)
				{
					isShoulder10 = value;
					if (value)
					{
						MoneyInDealShoulder = MoneyInDeal * 10;
						IsShoulder1 = false;
						IsShoulder100 = false;
					}
					OnPropertyChanged("IsShoulder10");
				}
			}
		}
		/// <summary>
		/// Same pattern, using a factor of 100.
		/// </summary>
		public bool IsShoulder100
		{
			get { return isShoulder100; }
			set
			{
				if (value != isShoulder100)
				{
					isShoulder100 = value;
					if (value)
					{
						MoneyInDealShoulder = MoneyInDeal * 100;
						IsShoulder1 = false;
						IsShoulder10 = false;
					}
					OnPropertyChanged("IsShoulder100");
				}
			}
		}

		/// <summary>
		/// Only recomputes MoneyInDealShoulder with a factor of 200. It clears no other flag.
		/// </summary>
		public bool IsShoulder200
		{
			get { return isShoulder200; }
			set
			{
				if (value != isShoulder200)
				{
					isShoulder200 = value;
					if (value)
					{
						MoneyInDealShoulder = MoneyInDeal * 200;
					}
					OnPropertyChanged("IsShoulder200");
				}
			}
		}
		/// <summary>
		/// Only recomputes MoneyInDealShoulder with a factor of 400. It clears no other flag.
		/// </summary>
		public bool IsShoulder400
		{
			get { return isShoulder400; }
			set
			{
				if (value != isShoulder400)
				{
					isShoulder400 = value;
					if (value)
					{
						MoneyInDealShoulder = MoneyInDeal * 400;
					}
					OnPropertyChanged("IsShoulder400");
				}
			}
		}
		/// <summary>
		/// Only recomputes MoneyInDealShoulder with a factor of 1000. It clears no other flag.
		/// </summary>
		public bool IsShoulder1000
		{
			get { return isShoulder1000; }
			set
			{
				if (value != isShoulder1000)
				{
					isShoulder1000 = value;
					if (value)
					{
						MoneyInDealShoulder = MoneyInDeal * 1000;
					}
					OnPropertyChanged("IsShoulder1000");
				}
			}
		}

		/// <summary>
		/// SetShoulderFundHallEnables sets this flag and the other leverage enable flags to true.
		/// </summary>
		public bool IsShoulderEnable100
		{
			get { return isShoulderEnable100; }
			set { if (value != isShoulderEnable100)
				{ isShoulderEnable100 = value; OnPropertyChanged("IsShoulderEnable100"); } }
		}
		public bool IsShoulderEnable200
		{
			get { return isShoulderEnable200; }
			set
			{
				if (value != isShoulderEnable200)
				{
					isShoulderEnable200 = value; 
					OnPropertyChanged("IsShoulderEnable200");
				}
			}
		}
		public bool IsShoulderEnable400
		{
			get { return isShoulderEnable400; }
			set
			{
				if (value != isShoulderEnable400)
				{
					isShoulderEnable400 = value;
					OnPropertyChanged("IsShoulderEnable400");
				}
			}
		}
		public bool IsShoulderEnable1000
		{
			get { return isShoulderEnable1000; }
			set
			{
				if (value != isShoulderEnable1000)
				{
					isShoulderEnable1000 = value;
					OnPropertyChanged("IsShoulderEnable1000");
				}
			}
		}

		/// <summary>
		/// Fund enable flags. They follow bank thresholds of 10, 100 and 1000, and the zero level
		/// is always re-enabled by SetShoulderFundHallEnables.
		/// </summary>
		public bool IsFundEnable0
		{
			get { return isFundEnable0; }
			set
			{
				if (value != isFundEnable0)
				{
					isFundEnable0 = value;
					OnPropertyChanged("IsFundEnable0");
				}
			}
		}
		public bool IsFundEnable10
		{
			get { return isFundEnable10; }
			set
			{
				if (value != isFundEnable10)
				{
					isFundEnable10 = value;
					OnPropertyChanged("IsFundEnable10");
				}
			}
		}
		public bool IsFundEnable100
		{
			get { return isFundEnable100; }
			set
			{
				if (value != isFundEnable100)
				{
					isFundEnable100 = value;
					OnPropertyChanged("IsFundEnable100");
				}
			}
		}
		public bool IsFundEnable1000
		{
			get { return isFundEnable1000; }
			set { if (value != isFundEnable1000)
				{ isFundEnable1000 = value; OnPropertyChanged("IsFundEnable1000"); } }
		}

		/// <summary>
		/// Each fund flag calls DrawFund before raising its change, so CurrentCurrencyFund, the bar
		/// and the bottom info line follow the new choice. These setters do not clear one another.
		/// </summary>
		public bool IsFund0
		{
			get { return isFund0; }
			set { if (value != isFund0)
				{ isFund0 = value;
					DrawFund();
					OnPropertyChanged("IsFund0"); } }
		}
		public bool IsFund10
		{
			get { return isFund10; }
			set
			{
				if (value != isFund10)
				{
					isFund10 = value;
					DrawFund();
					OnPropertyChanged("IsFund10");
				}
			}
		}
		public bool IsFund100
		{
			get { return isFund100; }
			set
			{
				if (value != isFund100)
				{
					isFund100 = value;
					DrawFund();
					OnPropertyChanged("IsFund100");
				}
			}
		}
		public bool IsFund1000
		{
			get { return isFund1000; }
			set
			{
				if (value != isFund1000)
				{
					isFund1000 = value;
					DrawFund();
					OnPropertyChanged("IsFund1000");
				}
			}
		}

		/// <summary>
		/// DrawHall runs before the other flags are cleared, and at that moment may still see an
		/// older flag. Clearing each other flag re-enters its setter, which calls DrawHall again.
		/// The last call sees only this flag true and draws its corridor. For example, going from 1
		/// to 10 first draws corridor 1, then corridor 10.
		/// </summary>
		public bool IsHall1
		{
			get { return isHall1; }
			set
			{
				if (value != isHall1)
				{
					isHall1 = value;
					DrawHall();
					if (value)
					{
						IsHall10 = false;
						IsHall50 = false;
						IsHall100 = false;
					}
					OnPropertyChanged("IsHall1");
				}
			}
		}
		/// <summary>
		/// Same exclusive pattern as IsHall1.
		/// </summary>
		public bool IsHall10
		{
			get { return isHall10; }
			set
			{
				if (value != isHall10)
				{
					isHall10 = value;
					DrawHall();
					if (value)
					{
						IsHall1 = false;
						IsHall50 = false;
						IsHall100 = false;
					}

					OnPropertyChanged("IsHall10");
				}
			}
		}
		/// <summary>
		/// Same exclusive pattern as IsHall1.
		/// </summary>
		public bool IsHall50
		{
			get { return isHall50; }
			set
			{
				if (value != isHall50)
				{
					isHall50 = value;
					DrawHall();
					if (value)
					{
						IsHall1 = false;
						IsHall10 = false;
						IsHall100 = false;
					}
					OnPropertyChanged("IsHall50");
				}
			}
		}
		/// <summary>
		/// Same exclusive pattern as IsHall1.
		/// </summary>
		public bool IsHall100
		{
			get { return isHall100; }
			set 
			{
				if (value != isHall100)
				{
					isHall100 = value;
					DrawHall();
					if (value)
					{
						IsHall1 = false;
						IsHall10 = false;
						IsHall50 = false;
					}
					OnPropertyChanged("IsHall100");
				}
			}
		}

		/// <summary>
		/// Corridor enable flags. All three nonzero levels depend on the same test, bank &gt; 0,
		/// while IsHallEnable1 is always set to true.
		/// </summary>
		public bool IsHallEnable1
		{
			get { return isHallEnable1; }
			set { if (value != isHallEnable1)
				{ isHallEnable1 = value; OnPropertyChanged("IsHallEnable1"); } }
		}
		public bool IsHallEnable10
		{
			get { return isHallEnable10; }
			set
			{
				if (value != isHallEnable10)
				{
					isHallEnable10 = value;
					OnPropertyChanged("IsHallEnable10");
				}
			}
		}
		public bool IsHallEnable50
		{
			get { return isHallEnable50; }
			set
			{
				if (value != isHallEnable50)
				{
					isHallEnable50 = value;
					OnPropertyChanged("IsHallEnable50");
				}
			}
		}
		public bool IsHallEnable100
		{
			get { return isHallEnable100; }
			set
			{
				if (value != isHallEnable100)
				{
					isHallEnable100 = value;
					OnPropertyChanged("IsHallEnable100");
				}
			}
		}

		/// <summary>
		/// Latest rate for the current currency, rounded to 4 places in UpdateModel.
		/// </summary>
		public decimal CurrentCurrencyRate
		{
			get { return currentCurrencyRate; }
			set
			{
				if (value != currentCurrencyRate)
				{
					currentCurrencyRate = value;
					OnPropertyChanged("CurrentCurrencyRate");
				}
			}
		}

		/// <summary>
		/// Deal amount times the selected leverage, for display. For example, 50 at IsShoulder100
		/// gives 5000.
		/// </summary>
		public decimal MoneyInDealShoulder
		{
			get { return moneyInDealShoulder; }
			set
			{
				if (value != moneyInDealShoulder)
				{
					moneyInDealShoulder = value;
					OnPropertyChanged("MoneyInDealShoulder");
				}
			}
		}

		/// <summary>
		/// A change here recomputes MoneyInDealShoulder from the leverage flags, then MoneyInHall
		/// from MoneyInTrade (not from MoneyInDeal), then the bottom info line. For example, with
		/// MoneyInTrade 200 and IsHall50 set, MoneyInHall becomes 100.
		/// </summary>
		public decimal MoneyInDeal
		{
			get { return moneyInDeal; }
			set 
			{ 
				if(value != moneyInDeal)
				{
					moneyInDeal = value;

                    // The checks run in order 1, 10, 100, 200, 400, 1000. When several flags are
                    // true, the last matching one sets the value.
                    if (IsShoulder1)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 1;
                    }

                    if (IsShoulder10)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 10;
                    }

                    if (IsShoulder100)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 100;
                    }

                    if (IsShoulder200)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 200;
                    }

                    if (IsShoulder400)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 400;
                    }

                    if (IsShoulder1000)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 1000;
                    }

					if (IsHall1)
					{
						MoneyInHall = 0;
					}

					if (IsHall10)
					{
						MoneyInHall = MoneyInTrade * 0.1m;
					}

					if (IsHall50)
					{
						MoneyInHall = MoneyInTrade * 0.5m;
					}

					if (IsHall100)
					{
						MoneyInHall = MoneyInTrade;
					}

					SetInfoStringBottom(MoneyInHall);
					OnPropertyChanged("MoneyInDeal");
				}
			}
		}

		/// <summary>
		/// Amount moved from the bank into trading. OpenDealLogic takes the stake out of it, and
		/// CloseDealLogic pays the result back into it.
		/// </summary>
		public decimal MoneyInTrade
		{
			get { return moneyInTrade; }
			set
			{
				if (value != moneyInTrade)
				{
					moneyInTrade = value;
					OnPropertyChanged("MoneyInTrade");
				}
			}
		}

		/// <summary>
		/// Charge for narrowing the corridor. A background thread at open step 1 takes it from both
		/// MoneyInBank and balance.
		/// </summary>
		public decimal MoneyInHall
		{
			get { return moneyInHall; }
			set
			{
				if (value != moneyInHall)
				{
					moneyInHall = value;
					OnPropertyChanged("MoneyInHall");
				}
			}
		}

		public decimal DefaultInTrade
		{
			get { return defaultInTrade; }
			set
			{
				if (value != defaultInTrade)
				{
					defaultInTrade = value;
					OnPropertyChanged("DefaultInTrade");
				}
			}
		}

		/// <summary>
		/// While no deal or special deal is active, UpdateModel recomputes this each tick as
		/// balance minus MoneyInTrade.
		/// </summary>
		public decimal MoneyInBank
		{
			get { return moneyInBank; }
			set
			{
				if (value != moneyInBank)
				{
					moneyInBank = value;
					OnPropertyChanged("MoneyInBank");
				}
			}
		}

		/// <summary>
		/// Traders' fund total from the server. It is refreshed only while neither the open nor the
		/// close sequence runs.
		/// </summary>
		public decimal MoneyInFund
		{
			get { return moneyInFund; }
			set
			{
				if (value != moneyInFund)
				{
					moneyInFund = value;
					OnPropertyChanged("MoneyInFund");
				}
			}
		}

		/// <summary>
		/// Rate level chosen on the fund bar, set by DrawFund or by a click through AddPoint. Its
		/// value is copied to LastCurrencyFund when a deal closes.
		/// </summary>
		public decimal CurrentCurrencyFund
		{
			get { return currentCurrencyFund; }
			set
			{
				if (value != currentCurrencyFund)
				{
					currentCurrencyFund = value;
					OnPropertyChanged("CurrentCurrencyFund");
				}
			}
		}

		public decimal LastCurrencyFund
		{
			get { return lastCurrencyFund; }
			set
			{
				if (value != lastCurrencyFund)
				{
					lastCurrencyFund = value;
					OnPropertyChanged("LastCurrencyFund");
				}
			}
		}

		public string InfoString 
		{
			get { return infoString; }
			set {
					if (value != infoString)
					{
						infoString = value;
						OnPropertyChanged("InfoString");
					}
				}
		}

		/// <summary>
		/// Bottom hint about the fund deduction and the corridor charge, built by
		/// SetInfoStringBottom.
		/// </summary>
		public string InfoStringBottom
		{
			get { return infoStringBottom; }
			set 
			{
				if (value != infoStringBottom)
				{
					infoStringBottom = value;
					OnPropertyChanged("InfoStringBottom");
				}
			}
		}

		/// <summary>
		/// Status line. While it holds the no-connection message, SetSetviceInfoString and
		/// SetSetviceInfoProfit leave it unchanged.
		/// </summary>
		public string ServiceString
		{
			get { return serviceString; }
			set
			{
				if (value != serviceString)
				{
					serviceString = value;
					OnPropertyChanged("ServiceString");
				}
			}
		}

		public string HallString
		{
			get { return hallString; }
			set
			{
				if (value != hallString)
				{
					hallString = value;
					OnPropertyChanged("HallString");
				}
			}
		}

		public string HallProfitString
		{
			get { return hallProfitString; }
			set
			{
				if (value != hallProfitString)
				{
					hallProfitString = value;
					OnPropertyChanged("HallProfitString");
				}
			}
		}

		public string ClientDateTime
		{
			get { return clientDateTime; }
			set 
			{ 
				if(value != clientDateTime)
				{
					clientDateTime = value;
					OnPropertyChanged("ClientDateTime");
				}
			}
		}

		public string CloseDealTimeText
		{
			get { return closeDealTimeText; }
			set
			{
				if (value != closeDealTimeText)
				{
					closeDealTimeText = value;
					OnPropertyChanged("CloseDealTimeText");
				}
			}
		}

		/// <summary>
		/// Exposed under the name Balls, backed by clientBalls. It takes the server value each tick
		/// unless balls were just sent or a close is running.
		/// </summary>
		public decimal Balls
		{
			get { return clientBalls; }
			set
			{
				if (value != clientBalls)
				{
					clientBalls = value;
					OnPropertyChanged("Balls");
				}
			}
		}

		public string ProfitString
		{
			get { return profitString; }
			set
			{
				if (value != profitString)
				{
					profitString = value;
					OnPropertyChanged("ProfitString");
				}
			}
		}

		#endregion

		#region [.INotifyPropertyChanged interface.]

		/// <summary>
		/// Raised from whatever thread sets a property, including UpdateModel's caller and the
		/// background threads.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The handler is copied into a local first, so a subscriber removed between the null
			// check and the call cannot cause a null invocation.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region [.Graph variables.]

		/// <summary>
		/// Time of the last completed UpdateModel pass.
		/// </summary>
		private DateTime lastUpdate = DateTime.Now;
		private string tempTraderOutput = string.Empty;
		/// <summary>
		/// Sliding window of chart points. UpdateModel shifts every point left by one and writes
		/// the new point into the last slot, so the count never changes after LoadData.
		/// </summary>
		public ObservableCollection<Value> DataPoints = new ObservableCollection<Value>();
		/// <summary>
		/// Chart collections of exactly two points each, seeded in SetUpModel. Code replaces items
		/// at index 0 and 1 directly, so removing or reordering them would break those writes.
		/// </summary>
		private ObservableCollection<KeyValuePair<decimal, decimal>> _fundBar = new ObservableCollection<KeyValuePair<decimal, decimal>>();
		private ObservableCollection<KeyValuePair<decimal, decimal>> _currentRateBar = new ObservableCollection<KeyValuePair<decimal, decimal>>();
		/// <summary>
		/// Holds the deal-step marker. It has zero entries when idle and two while a sequence runs.
		/// Commands add the pair, GetXDealLineBackword moves it, and step 8 removes it.
		/// </summary>
		private ObservableCollection<KeyValuePair<int, decimal>> _list = new ObservableCollection<KeyValuePair<int, decimal>>();
		private ObservableCollection<KeyValuePair<decimal, decimal>> _hallLineTop = new ObservableCollection<KeyValuePair<decimal, decimal>>();
		private ObservableCollection<KeyValuePair<decimal, decimal>> _hallLineBottom = new ObservableCollection<KeyValuePair<decimal, decimal>>();

		public ObservableCollection<KeyValuePair<decimal, decimal>> fundBar
		{
			get
			{
				return _fundBar;
			}
		}

		public ObservableCollection<KeyValuePair<decimal, decimal>> currentRateBar
		{
			get
			{
				return _currentRateBar;
			}
		}

		public ObservableCollection<KeyValuePair<int, decimal>> list
		{
			get
			{
				return _list;
			}
		}

		public ObservableCollection<KeyValuePair<decimal, decimal>> hallLineTop
		{
			get
			{
				return _hallLineTop;
			}
		}

		public ObservableCollection<KeyValuePair<decimal, decimal>> hallLineBottom
		{
			get
			{
				return _hallLineBottom;
			}
		}

		#endregion

		/// <summary>
		/// Re-stamps every point's time so the last point falls `second` seconds after the
		/// next-to-last pattern. For example, with 60 points and second = 1, point 0 gets now - 59
		/// s and point 59 gets now. Each time is passed through DateTimeHelper.Truncate.
		/// </summary>
		public void SetCurrentTime(int second)
		{
			for (int i = 0; i < DataPoints.Count; i++)
			{
				DataPoints[i].XValue = DateTimeHelper.Truncate(DateTime.Now.AddSeconds(-1 * (DataPoints.Count - (i + second))));
			}
		}

		#region [.Set Values.]

		/// <summary>
		/// Order matters. The chart collections must hold their two points before IsFund0 and
		/// IsHall1 are set, because those setters call DrawFund and DrawHall, which write to index
		/// 0 and 1. SetDailyCurrencyRate only queues its work, so the axis bounds are filled later
		/// on the dispatcher.
		/// </summary>
		private void SetUpModel(int currencyType, IList<DailyCurrencyRate> dailyCurrencyRates, TraderOpenDeal traderOpenDeal, decimal balance, decimal balls)
		{
			SetDailyCurrencyRate(dailyCurrencyRates);

			cacheHelper = new CacheHelper(dailyCurrencyRates);

			// Each bar is defined by two y values at x 0.5. Starting both at 0 draws nothing until
			// a rate is set.
			currentRateBar.Add(new KeyValuePair<decimal, decimal>(0.5m, 0));
			currentRateBar.Add(new KeyValuePair<decimal, decimal>(0.5m, 0));
			_fundBar.Add(new KeyValuePair<decimal, decimal>(0.5m, 0));
			_fundBar.Add(new KeyValuePair<decimal, decimal>(0.5m, 0));
			// Start coordinates for the corridor lines. Setting IsHall1 below makes DrawHall reset
			// all four to zero.
			hallLineTop.Add(new KeyValuePair<decimal, decimal>(0.08m, 67.05m));
			hallLineTop.Add(new KeyValuePair<decimal, decimal>(0.98m, 67.05m));
			hallLineBottom.Add(new KeyValuePair<decimal, decimal>(0.08m, 66.9m));
			hallLineBottom.Add(new KeyValuePair<decimal, decimal>(0.98m, 66.9m));

			// Selects no fund, the widest corridor and leverage 1. With MoneyInDeal still 0,
			// MoneyInDealShoulder stays 0.
			IsFund0 = true;
			IsHall1 = true;
			IsShoulder1 = true;
			// Preset value for the input-money amount. DoCloseInputMoneyWindow replaces it with
			// what the user enters.
			DefaultInTrade = 300;
			startLine = false;
			Index = 0;
			TopDayTrader = string.Empty;
			TopWeekTrader = string.Empty;
			TopMonthTrader = string.Empty;
			LastTraderOutput = string.Empty;
			TraderOutput = string.Empty;
			// MoneyInTrade is still 0 here, so the bank starts equal to the balance passed in.
			MoneyInBank = balance - MoneyInTrade;
			Balls = balls;
			dealID = -1;
			SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);

			// A deal still open on the server is restored as a held deal. Fund choices 0, 10 and
			// 100 are disabled so the deal's settings cannot change.
			if (traderOpenDeal != null)
			{
				SetOpenDealUI(traderOpenDeal);

				IsFundEnable0 = false;
				IsFundEnable10 = false;
				IsFundEnable100 = false;
			}

			dealWasClose = false;
			canSendBalls = true;
			canSendTradersFund = true;
			isMaxBet = false;
			isPutMoneyInFund = false;
			needSync = false;
			specialDealCounter = 0;
			isServerDateTimeExecute = false;
			LastDateTimeExecute = DateTime.Now;
			BXName = string.Empty;
			isTimerExecuting = false;

			// Starts a background fill of the leaderboard. The texts appear when the dispatcher
			// runs the queued update.
			DrawTradersTops();
		}

		/// <summary>
		/// Loads the new currency's daily range and rebuilds every chart point's y value from the
		/// stored measurements, keeping the existing x values. It throws if dcrList has no entry
		/// for the currency.
		/// </summary>
		private void ChangeCurrencyModel(int currencyType)
		{
			minValue = dcrList.First(x => x.CurrencyID == currencyType).MinCurrencyRate - 0.05m;
			maxValue = dcrList.First(x => x.CurrencyID == currencyType).MaxCurrencyRate + 0.05m;

			// The axis is moved only when the new range lies wholly above or below the current
			// one. The order of the two assignments keeps MinValue at or below MaxValue after each
			// step. An overlapping range leaves the axis as it is.
			if ((double)minValue > MaxValue)
			{
				MaxValue = (double)maxValue;
				MinValue = (double)minValue;
			}
			else
			{
				if ((double)maxValue < MinValue)
				{
					MinValue = (double)minValue;
					MaxValue = (double)maxValue;
				}
			}

			// The newest chart time anchors the rebuild. Point i is matched to that time minus
			// (Count - (i + 1)) seconds. For example, with 60 points, point 0 is 59 s earlier and
			// point 59 is the anchor.
			DateTime lastCurrencyTime = DataPoints[DataPoints.Count - 1].XValue;

			defaultMeasurement = new Measurement() {CurrencyType = currencyType, DateTime = lastCurrencyTime, Value = (decimal)(MaxValue + MinValue) / 2 };
			for (int i = 0; i < DataPoints.Count; i++)
				DataPoints[i].YValue = (double)measurements
						.Where(m => m.CurrencyType == currencyType
							&& m.DateTime == lastCurrencyTime.AddSeconds(-1 * (DataPoints.Count - (i + 1))))
						.DefaultIfEmpty(defaultMeasurement).First().Value;
		}

		/// <summary>
		/// Fills DataPoints once, with one point per measurement of the chosen currency, in list
		/// order. Point i is stamped now - (n - (i + 2)) seconds, so with n = 3 the times are -1 s,
		/// 0 s and +1 s. The local variable hides the measurements field, which stays unset here.
		/// </summary>
		private void LoadData(int currencyType, List<Measurement> measurement)
		{
			List<Measurement> measurements = measurement;

			ClientDateTime = DateTime.Now.ToString("HH:mm:ss");
			List<Measurement> dataPerCurrency = measurements.Where(m => m.CurrencyType == currencyType)
			.ToList();

			for (int i = 0; i < dataPerCurrency.Count; i++)
			{
				DataPoints.Add(new Value()
				{
					XValue = DateTimeHelper.Truncate(DateTime.Now.AddSeconds(-1 * (dataPerCurrency.Count - (i + 2)))),
					YValue = (double)dataPerCurrency[i].Value
				});
			}
		}
		
		/// <summary>
		/// One tick. It stamps the clock, rotates the output text, refreshes the server values,
		/// shifts the chart, advances each active sequence by one step, then starts the sync check
		/// and re-queries the commands. Any exception ends the tick silently, with the state left
		/// as it was at that point. An empty DataPoints makes the first index throw.
		/// </summary>
		public void UpdateModel()
		{
			try
			{
				DateTime nowTicks = DateTime.Now;

				// The new point is always one second after the current last point, whatever the
				// wall clock says.
				DateTime nextGraphValue = DataPoints[DataPoints.Count - 1].XValue.AddSeconds(1);

				// From 23:59:00 on the day of the next point, opening is blocked and lastProfit is
				// zeroed, which also disables the special deals. The millisecond is copied so only
				// the time of day decides the comparison.
				if ((DataPoints[DataPoints.Count - 1].XValue.AddSeconds(1)) >= new DateTime(nextGraphValue.Year, nextGraphValue.Month, nextGraphValue.Day, 23, 59, 0, nextGraphValue.Millisecond))
				{
					canOpenDeal = false;
					lastProfit = 0;
				}
				else
					canOpenDeal = true;

				defaultMeasurement = new Measurement() { CurrencyType = currencyType, DateTime = nextGraphValue, Value = (decimal)(MaxValue + MinValue) / 2 };

				ClientDateTime = nowTicks.ToString("HH:mm:ss.fff");

				// Takes one line from the end of lastDeal per tick as the newest output candidate.
				if (lastDeal != null)
					if (lastDeal.Count > 0)
					{
						tempTraderOutput = lastDeal[lastDeal.Count - 1];
						lastDeal.RemoveAt(lastDeal.Count - 1);
					}

				// The queue is refilled when empty or at step 6 of a close, so the latest results
				// are picked up after a deal ends.
				if (lastDeal == null || lastDeal.Count == 0 || (stopLine && Index == 6))
					lastDeal = new List<string>(SpeedTraderGlobalValues.LastProfits);

				// When a new line arrives, the two display lines shift: the old newest becomes
				// TraderOutput and the new one becomes LastTraderOutput.
				if (LastTraderOutput != tempTraderOutput)
				{
					TraderOutput = LastTraderOutput;
					LastTraderOutput = tempTraderOutput;
				}

				if (balance == -1)
					SetSetviceInfoString("Отсутствует связь с сервером.", Brushes.Red);
				else
					ClearServiceInfoString();

				// Fetches the latest measurements together with the server's balls and fund
				// totals, through out parameters.
				measurements = cacheHelper.GetNextMeasurement(Application, out serverBalls, out tradersFund);

                if (canSendBalls && !stopLine)
                {
                    Balls = serverBalls;
                }

				if (canSendTradersFund && !stopLine && !startLine)
				{
					MoneyInFund = tradersFund;
				}

				// While a deal is held the bank is left alone, so the stake already taken out is
				// not added back.
				if (!startDeal  && !specialDealOpen)
					MoneyInBank = balance - MoneyInTrade;

				CurrentCurrencyRate = Math.Round(measurements
					.Where(x => x.DateTime == nextGraphValue && x.CurrencyType == currencyType)
					.DefaultIfEmpty(defaultMeasurement).First().Value, 4);

                
				#region [.Update graph value.]

				// Points for the current currency, sorted by time, captured for the dispatcher
				// callback below.
				List<Measurement> dataPerCurrency = measurements.Where(m => m.CurrencyType == currencyType)
					.OrderBy(m => m.DateTime)
					.ToList();

				// The shift runs later on the UI thread and uses the captured nextGraphValue. Each
				// point is replaced by a new Value, so the collection raises a replace event for
				// every slot.
				DispatchService.BeginInvoke(new Action(() =>
					{
						for (int i = 0; i < DataPoints.Count - 1; i++)
						{
							DataPoints[i] = new Value() { XValue = DataPoints[i + 1].XValue, YValue = (double)DataPoints[i + 1].YValue };
						}

						DataPoints[DataPoints.Count - 1] = new Value()
						{
							XValue = nextGraphValue,
							YValue = (double)dataPerCurrency.Where(x => x.DateTime == nextGraphValue && x.CurrencyType == currencyType).DefaultIfEmpty(defaultMeasurement).First().Value
						};

					}));

				#endregion

				#region [.Start window.]

                // Live profit is current value minus stake times leverage. For example, a stake of
                // 100 at leverage 10 opened at 1.2000 holds 833.3333 units; at 1.2100 the value is
                // 1008.33 and the profit is 8.33.
                if(startDeal)
                {
                    DrawProfitIndicator();

                    CurrentDealMoney = Math.Round(CurrentCurrencyRate * CurrentDealCurrency, 2);
                    SetSetviceInfoProfit("Результат текущей сделки", Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue, 4), 0);

					// From 23:59:15 a held deal closes by itself, unless a close is already
					// running.
					if (nextGraphValue >= new DateTime(nextGraphValue.Year, nextGraphValue.Month, nextGraphValue.Day, 23, 59, 15, nextGraphValue.Millisecond)
						&& !stopLine)
						DoCloseDeal();
                }

				// Open sequence. Index 0 locks the fund options. Index 1 charges the corridor fee
				// on a background thread and sets dealID. Index 2 to 6 only wait. Index 7 opens
				// the deal locally if dealID is positive. Index 8 reports, re-enables options,
				// removes the markers and resets.
				if (startLine)
				{
					// The marker is moved before Index advances, so its x position reflects the
					// step being handled.
					GetXDealLineBackword(Index);

					if (Index == 0)
					{
                        Index += 1;
						SetSetviceInfoString("Отправка запроса на открытие сделки", Brushes.White);
						canAddPoint = false;

						IsFundEnable0 = false;
						IsFundEnable10 = false;
						IsFundEnable100 = false;
						IsFundEnable1000 = false;
					}
					else
						if (Index == 1)
                            {
							// The deduction and the dealID assignment happen on a separate thread.
							// Steps 2 to 6 give it time before step 7 reads dealID. The positive
							// value set here is what step 7 treats as a successful open.
							new Thread(() =>
							{
                                MoneyInBank = Math.Round(MoneyInBank - MoneyInHall, 2);
                                balance = Math.Round(balance - MoneyInHall, 2);
                                dealID = 123;
                            }).Start();
							Index += 1;
							SetSetviceInfoString("Отправка запроса на открытие сделки", Brushes.White);

						}
						else
							if (Index == 2 || Index == 3 || Index == 4 || Index == 5 || Index == 6)
							{
								Index += 1;
								SetSetviceInfoString("Отправка запроса на открытие сделки", Brushes.White);

							}
							else
								if (Index == 7)
								{
									// Each dealID code maps to its own status message. A positive
									// value also runs OpenDealLogic, which moves the stake into
									// the deal.
									if (dealID > 0)
									{
										OpenDealLogic();

										SetSetviceInfoString($"Сделка была успешно открыта.", Brushes.White);

										if (balance == -1)
											SetSetviceInfoString($"Сделка была открыта некорректно, перезапустите клиент.", Brushes.Red);
									}
									else
										if (dealID == -1)
									{
										SetSetviceInfoString("Ошибка открытия сделки. Обратитесь в тех. поддержку.", Brushes.Yellow);

									}
									else
										if (dealID == -2)
									{
										SetSetviceInfoString("Сработало ограничение маржинальности трейдера.", Brushes.Yellow);
									}
									else
										if (dealID == -3)
									{
										SetSetviceInfoString("Сработало временное ограничение на открытие сделки.", Brushes.Yellow);
									}
									else
										if (dealID == -4)
									{
										SetSetviceInfoString("Недостаточно денежных средств для открытия сделки.", Brushes.Yellow);
									}
									else
										if (dealID == -5)
									{
										SetSetviceInfoString("У вас есть не закрытая сделка. Перезапустите клиент.", Brushes.Yellow);
									}
                                    else
                                        if (dealID == -6)
                                        {
                                            SetSetviceInfoString("Некорректная цифровая подпись. Обратитесь в тех. поддержку.", Brushes.Yellow);
                                        }
									else
									{
										SetSetviceInfoString("Открытие сделки завершилось неудачей. Плохое качество связи.", Brushes.Yellow);

									}


									// Advances to the final step. The messages and the re-enabling
									// of options happen on the next tick.
									Index += 1;
								}
								else
								{
									// Final open step. It repeats the result message, and for most
									// failures recomputes the option enables so the user can try
									// again.
									if (dealID > 0)
									{
										SetSetviceInfoString($"Сделка была успешно открыта.", Brushes.White);
										InfoStringBottom = string.Empty;

										if (balance == -1)
											SetSetviceInfoString($"Сделка была открыта некорректно, перезапустите клиент.", Brushes.Red);

										needSync = false;
									}
									else
										if (dealID == -1)
									{
										SetSetviceInfoString("Ошибка открытия сделки. Обратитесь в тех. поддержку.", Brushes.Yellow);
									}
									else
										if (dealID == -2)
									{
										SetSetviceInfoString("Сработало ограничение маржинальности трейдера.", Brushes.Yellow);

										needSync = false;
										SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);
									}
									else
										if (dealID == -3)
									{
										SetSetviceInfoString("Сработало временное ограничение на открытие сделки.", Brushes.Yellow);

										needSync = false;
										SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);
									}
									else
										if (dealID == -4)
									{
										SetSetviceInfoString("Недостаточно денежных средств для открытия сделки.", Brushes.Yellow);

										SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);
									}
									else
										if (dealID == -5)
									{
										SetSetviceInfoString("У вас есть не закрытая сделка. Перезапустите клиент.", Brushes.Yellow);

										SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);
									}
                                    else 
                                        if (dealID == -6)
                                        {
                                            SetSetviceInfoString("Некорректная цифровая подпись. Обратитесь в тех. поддержку.", Brushes.Yellow);
                                        }
									else
									{
										// Any unlisted code counts as a connection failure.
										// needSync blocks new commands until a later sync check
										// clears it.
										needSync = true;
										SetSetviceInfoString("Открытие сделки завершилось неудачей. Плохое качество связи.", Brushes.Yellow);

										SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);
									}

									// Removes the two marker points added by DoOpenDeal or
									// GetXDealLineBackword, on the UI thread.
									DispatchService.BeginInvoke(new Action(() =>
									{
										list.RemoveAt(0);
										list.RemoveAt(0);
									}));

									Index = 0;
									startLine = false;

								}
				}

				#endregion

				#region [.Stop window.]

				// Close sequence, with the same nine-tick layout as the open sequence. Step 1
				// marks the close on a background thread, step 7 settles the money through
				// CloseDealLogic, and step 8 resets the bars, the fund and the deal state.
				if (stopLine)
				{
					GetXDealLineBackword(Index);

					if (Index == 0)
					{
						Index += 1;
					}
					else
						if (Index == 1)
					{
						// dealWasClose is set on another thread. Steps 2 to 6 give it time before
						// step 7 reads it.
						new Thread(() => { dealWasClose = true; }).Start();
						Index += 1;
					}
					else
						if (Index == 2 || Index == 3 || Index == 4 || Index == 5 || Index == 6)
					{
						Index += 1;
					}
					else
						if (Index == 7)
					{
						if (dealWasClose)
						{
							CloseDealLogic();

							SetSetviceInfoProfit($"Сделка была успешно закрыта. Результат закрытия", lastDealProfit, lastHallProfit);

							if (balance == -1)
								SetSetviceInfoString($"Сделка на клиенте была закрыта некорректно. Плохое качество связи.", Brushes.Red);
						}
						else
						{
							SetSetviceInfoString($"Закрытие сделки завершилось неудачей. Плохое качество связи.", Brushes.Yellow);
						}

						Index += 1;
					}
					else
					{
						if (dealWasClose)
						{
							SetSetviceInfoProfit($"Сделка была успешно закрыта. Результат закрытия", lastDealProfit, lastHallProfit);

							if (balance == -1)
								SetSetviceInfoString($"Сделка на клиенте была закрыта некорректно. Плохое качество связи.", Brushes.Red);

							startDeal = false;
							isPutMoneyInFund = false;

							DispatchService.BeginInvoke(new Action(() =>
							{
								// Shows the closing rate as a bar 0.0001 tall, so it stays visible
								// even though both ends are almost equal.
								currentRateBar[0] = new KeyValuePair<decimal, decimal>(0.5m, CloseDealRate);
								currentRateBar[1] = new KeyValuePair<decimal, decimal>(0.5m, CloseDealRate - 0.0001m);
							}));

							// Red when the close is below the opening rate, green otherwise.
							ProfitLineColor = OpenDealRate > CloseDealRate ? Brushes.Red : Brushes.Green;




							DispatchService.BeginInvoke(new Action(() =>
							{
								_fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, 0);
								_fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, 0);
							}));

							SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);

							LastCurrencyFund = CurrentCurrencyFund;

							// Returns to no fund. If the flag was already true, the setter does
							// nothing and DrawFund is not called.
							IsFund0 = true;

							CurrentDealMoney = 0;
							CurrentDealCurrency = 0;
							// Resetting dealID and the current deal money re-enables CanOpenDeal
							// and disables CanCloseDeal.
							dealID = -1;
							needSync = false;
						}
						else
						{
							needSync = true;
							SetSetviceInfoString($"Закрытие сделки завершилось неудачей. Плохое качество связи.", Brushes.Yellow);
						}

						DispatchService.BeginInvoke(new Action(() =>
						{
							list.RemoveAt(0);
							list.RemoveAt(0);
						}));

						Index = 0;
						stopLine = false;
					}
				}

				#endregion

				#region [.Special deal.]

				// Special-deal sequence, a double-or-nothing on the last close. Step 7 wins if the
				// rate is at or above CloseDealRate. A win adds lastProfit to trade, deal and
				// balance, doubles it and raises the counter. A loss takes it back and resets the
				// counter.
				if (specialDealOpen)
				{
					GetXDealLineBackword(Index);

					if (Index == 0)
					{
						Index += 1;

						// Each step redraws the bar from CloseDealRate to the live rate.
						DrawSpecialProfitIndicator();
					}
					else
						if (Index == 1)
					{
						DrawSpecialProfitIndicator();

						new Thread(() => { }).Start();
						Index += 1;
					}
					else
						if (Index == 2 || Index == 3 || Index == 4 || Index == 5 || Index == 6)
					{
						DrawSpecialProfitIndicator();

						Index += 1;
					}
					else
						if (Index == 7)
					{
						DrawSpecialProfitIndicator();

						if (dealWasClose)
						{
							// Example: with lastProfit 8.33, a win adds 8.33 to MoneyInTrade,
							// MoneyInDeal and balance, sets lastProfit to 16.66 and the counter to
							// 1, which enables SpecialDealB4X.
							if (CurrentCurrencyRate >= CloseDealRate)
							{
								CloseSpecialDealLogic();

								MoneyInTrade += lastProfit;
								MoneyInDeal += lastProfit;
								balance += lastProfit;
								lastProfit *= 2;

								// The label comes from the counter before it changes, so the first
								// special deal is reported as X2 and the second as X4.
								BXName = GetBXName(specialDealCounter);
								specialDealCounter++;
							}
							else
							{
								// A loss takes the stake back and zeroes lastProfit, which
								// disables every special-deal command until the next regular
								// close.
								MoneyInTrade -= lastProfit;
								MoneyInDeal -= lastProfit;
								balance -= lastProfit;
								lastProfit = 0;
								BXName = GetBXName(specialDealCounter);
								specialDealCounter = 0;
							}

							// The profit shown is lastProfit after the update: the doubled value
							// on a win, 0 on a loss.
							SetSetviceInfoProfit($"Cделка с плечом {BXName} была успешно закрыта. Результат закрытия", lastProfit, 0);

						}
						else
						{
							SetSetviceInfoString($"Закрытие сделки с плечом {BXName} завершилось неудачей. Плохое качество связи.", Brushes.Yellow);
						}

						Index += 1;
					}
					else
					{
						DrawSpecialProfitIndicator();

						if (dealWasClose)
						{
							SetSetviceInfoProfit($"Cделка с плечом {BXName} была успешно закрыта. Результат закрытия", lastProfit, 0);

							DispatchService.BeginInvoke(new Action(() =>
							{
								currentRateBar[0] = new KeyValuePair<decimal, decimal>(0.5m, 0);
								currentRateBar[1] = new KeyValuePair<decimal, decimal>(0.5m, 0);
							}));

							// After a win, the bar again marks the reference closing rate. After a
							// loss, it stays cleared.
							if (lastProfit > 0)
							{
								DispatchService.BeginInvoke(new Action(() =>
								{
									currentRateBar[0] = new KeyValuePair<decimal, decimal>(0.5m, CloseDealRate);
									currentRateBar[1] = new KeyValuePair<decimal, decimal>(0.5m, CloseDealRate - 0.0001m);
								}));

								ProfitLineColor = Brushes.Green;
							}

							needSync = false;
						}
						else
						{
							needSync = true;
							SetSetviceInfoString($"Закрытие сделки с плечом {BXName} завершилось неудачей. Плохое качество связи.", Brushes.Yellow);
						}

						DispatchService.BeginInvoke(new Action(() =>
						{
							list.RemoveAt(0);
							list.RemoveAt(0);
						}));

						Index = 0;
						specialDealOpen = false;
					}
				}

				#endregion

				// Closing time text, written on the UI thread.
				DispatchService.BeginInvoke(new Action(() =>
					{
						CloseDealTimeText = DateTime.Now.ToString("mm:ss.fff");
					}));

				// The sync check runs off the calling thread for the chart second of this tick.
				SynchronizationThread = new Thread(() =>
				{
                    SynchorizationMethod(nextGraphValue);
                });
				SynchronizationThread.Start();

				lastUpdate = DateTime.Now;
				// Makes WPF re-evaluate every command's CanExecute on the UI thread, since the
				// flags above changed outside user input.
				DispatchService.BeginInvoke(new Action(() =>
				{
					CommandManager.InvalidateRequerySuggested();
				}));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Compares the local clock second with the chart second of the tick. For example, a chart
		/// time of 12:00:05 seen at 12:00:06 sets needSync. It runs only with a connection and no
		/// active sequence, so a mid-sequence tick never changes needSync here.
		/// </summary>
		private void SynchorizationMethod(DateTime nextGraphValue)
		{
			#region [.Синхронизация времени.]
			
			try
			{
				if (balance != -1 && !startLine && !stopLine && !specialDealOpen)
				{
					isServerDateTimeExecute = true;
					LastDateTimeExecute = DateTime.Now;

					if (DateTime.Now.Second != nextGraphValue.Second)
					{
						needSync = true;
					}
					else
						needSync = false;

					isServerDateTimeExecute = false;
				}
			}
			catch (Exception)
			{
			}

			#endregion
		}

		/// <summary>
		/// Takes the stake out of MoneyInTrade and records the opening rate and the units bought.
		/// An amount above MoneyInTrade or below 0 is first clamped to MoneyInTrade. For example, a
		/// deal of 150 with 100 in trade opens with 100 and leaves 0.
		/// </summary>
		private void OpenDealLogic()
		{
			if (MoneyInDeal > MoneyInTrade || MoneyInDeal < 0)
				MoneyInDeal = MoneyInTrade;

			MoneyInTrade -= MoneyInDeal;

			OpenDealMoney = MoneyInDeal;
			OpenDealRate = CurrentCurrencyRate;
			CurrentDealCurrency = Math.Round(MoneyInDeal * openDealShoulderValue / OpenDealRate, 4);
			CurrentDealMoney = Math.Round(OpenDealRate * CurrentDealCurrency, 2);
			// startDeal switches UpdateModel to live profit tracking from the next tick on.
			startDeal = true;
			// Setting MoneyInDeal to 0 makes its setter recompute the leverage amount and the
			// corridor charge, and refresh the bottom line.
			MoneyInDeal = 0;
			MoneyInDealShoulder = 0;

			// Both ends of the rate bar start at the opening rate. DrawProfitIndicator later moves
			// only end 0 to the live rate.
			DispatchService.BeginInvoke(new Action(() =>
			{
				currentRateBar[0] = new KeyValuePair<decimal, decimal>(0.5m, Math.Round(CurrentCurrencyRate, 4));
				currentRateBar[1] = new KeyValuePair<decimal, decimal>(0.5m, Math.Round(CurrentCurrencyRate, 4));
			}));

			CommandManager.InvalidateRequerySuggested();


		}

		/// <summary>
		/// Settles a regular deal. The base profit is the closing value minus stake times leverage.
		/// If a narrowed corridor is selected and both the opening and closing rates fall inside
		/// its band around the chart midpoint, the stake is counted 10, 50 or 100 times instead,
		/// and lastHallProfit records the extra part.
		/// </summary>
		private void CloseDealLogic()
		{
			CurrentDealCurrency = Math.Round(OpenDealMoney * openDealShoulderValue / OpenDealRate, 4);
			CloseDealRate = CurrentCurrencyRate;
			CurrentDealMoney = Math.Round(CloseDealRate * CurrentDealCurrency, 2);
            lastProfit = Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue, 4);
            lastDealProfit = lastProfit;
            lastHallProfit = 0;

            if (lastProfit > 0)
            {
                // The corridor bands are the midpoint plus or minus 0.0006 for corridor 10, 0.0005
                // for 50 and 0.0004 for 100. These are the same half-widths DrawHall uses to draw
                // the lines.
                decimal middleValue = ((decimal)MinValue + (decimal)MaxValue) / 2;

                if (IsHall10)
                {
                    if ((middleValue - 0.0006m < CloseDealRate && CloseDealRate < middleValue + 0.0006m)
                    && (middleValue - 0.0006m < OpenDealRate && OpenDealRate < middleValue + 0.0006m))
                    {
                        // Example: stake 100 at leverage 1, open 1.2000, close 1.2003, midpoint
                        // 1.2001. The base profit is 100.02 - 100 = 0.02. With the factor of 10,
                        // the units are 833.3333, the value is 1000.25, the profit is 0.25 and
                        // lastHallProfit is 0.23.
                        CurrentDealCurrency = Math.Round(OpenDealMoney * openDealShoulderValue * 10 / OpenDealRate, 4);

                        CurrentDealMoney = Math.Round(CloseDealRate * CurrentDealCurrency, 2);
                        lastProfit = Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue * 10, 4);

                        // Pays the stake plus the multiplied profit back into trading.
                        MoneyInTrade = MoneyInTrade + OpenDealMoney + (Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue * 10, 4));
                        lastHallProfit = lastProfit - lastDealProfit;
                    }
                }
                else
                    if (IsHall50)
                    {
                        if ((middleValue - 0.0005m < CloseDealRate && CloseDealRate < middleValue + 0.0005m)
                        && (middleValue - 0.0005m < OpenDealRate && OpenDealRate < middleValue + 0.0005m))
                        {

                            CurrentDealCurrency = Math.Round(OpenDealMoney * openDealShoulderValue * 50 / OpenDealRate, 4);

                            CurrentDealMoney = Math.Round(CloseDealRate * CurrentDealCurrency, 2);
                            lastProfit = Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue * 50, 4);

                            MoneyInTrade = MoneyInTrade + OpenDealMoney + (Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue * 50, 4));
                            lastHallProfit = lastProfit - lastDealProfit;
                        }
                    }
                    else
                        if (IsHall100)
                        {
                            if ((middleValue - 0.0004m < CloseDealRate && CloseDealRate < middleValue + 0.0004m)
                            && (middleValue - 0.0004m < OpenDealRate && OpenDealRate < middleValue + 0.0004m))
                            {

                                CurrentDealCurrency = Math.Round(OpenDealMoney * openDealShoulderValue * 100 / OpenDealRate, 4);

                                CurrentDealMoney = Math.Round(CloseDealRate * CurrentDealCurrency, 2);
                                lastProfit = Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue * 100, 4);

                                MoneyInTrade = MoneyInTrade + OpenDealMoney + (Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue * 100, 4));
                                lastHallProfit = lastProfit - lastDealProfit;
                            }
                        }
            }

			// If no corridor payout above credited MoneyInTrade and it is still 0, the stake plus
			// base profit is returned here.
			if (MoneyInTrade == 0)
				MoneyInTrade = MoneyInTrade + OpenDealMoney + (Math.Round(CurrentDealMoney, 4) - Math.Round(OpenDealMoney * openDealShoulderValue, 4));

			// balance takes the final profit, multiplied when a corridor payout applied.
			balance += lastProfit;

			// The setter recomputes the leverage and corridor amounts only when MoneyInDeal
			// actually changes. The explicit repeats below cover the case where it already equaled
			// MoneyInTrade.
			MoneyInDeal = MoneyInTrade;

			if (IsShoulder1)
			{
				MoneyInDealShoulder = MoneyInDeal * 1;
			}

			if (IsShoulder10)
			{
				MoneyInDealShoulder = MoneyInDeal * 10;
			}

			if (IsShoulder100)
			{
				MoneyInDealShoulder = MoneyInDeal * 100;
			}

            if (IsShoulder200)
            {
                MoneyInDealShoulder = MoneyInDeal * 200;
            }

            if (IsShoulder400)
            {
                MoneyInDealShoulder = MoneyInDeal * 400;
            }

            if (IsShoulder1000)
            {
                MoneyInDealShoulder = MoneyInDeal * 1000;
            }

			if (IsHall1)
			{
				MoneyInHall = 0;
			}

			if (IsHall10)
			{
				MoneyInHall = MoneyInTrade * 0.1m;
			}

			if (IsHall50)
			{
				MoneyInHall = MoneyInTrade * 0.5m;
			}

			if (IsHall100)
			{
				MoneyInHall = MoneyInTrade;
			}

			SetInfoStringBottom(MoneyInHall);

			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// For a special deal, only the closing rate is recorded here. UpdateModel applies the
		/// money changes.
		/// </summary>
		private void CloseSpecialDealLogic()
		{
			CloseDealRate = CurrentCurrencyRate;

			CommandManager.InvalidateRequerySuggested();
		}

		#endregion

		#region [.Get Values.]

		/// <summary>
		/// All of the work is queued on the dispatcher, so dcrList, InfoString and the axis bounds
		/// are set after the caller returns. First throws inside the callback if the current
		/// currency has no daily rate.
		/// </summary>
		private void SetDailyCurrencyRate(IList<DailyCurrencyRate> dailyCurrencyRates)
		{
			DispatchService.BeginInvoke(new Action(() =>
			{
				dcrList = dailyCurrencyRates;

				InfoString = vmUIhelper.GetCurrencyRatesString(dcrList);
				
				minValue = dcrList.First(x => x.CurrencyID == currencyType).MinCurrencyRate - 0.05m;
				maxValue = dcrList.First(x => x.CurrencyID == currencyType).MaxCurrencyRate + 0.05m;

				if ((double)minValue > MaxValue)
				{
					MaxValue = (double)maxValue;
					MinValue = (double)minValue;
				}
				else
				{
					if ((double)maxValue < MinValue)
					{
						MinValue = (double)minValue;
						MaxValue = (double)maxValue;
					}
				}
			}));
			

		}

		/// <summary>
		/// Blocks the server overwrite of Balls, and the SendBalls command, for five seconds on a
		/// background thread.
		/// </summary>
		private void SendBallsToLorraRel()
		{
			Thread sendBallsThread = new Thread(() =>
			{
				canSendBalls = false;
				Thread.Sleep(5000);
				canSendBalls = true;
			});

			sendBallsThread.Start();
		}

		/// <summary>
		/// Shows a message with a signed profit, unless the no-connection message is on screen. The
		/// format gives 8.333 → "+8.33" and -2 → "-2.00"; zero would render "+0.00", so it is
		/// rewritten as "0.00". A zero profit still gets the Firebrick colour.
		/// </summary>
		private void SetSetviceInfoProfit(string str, decimal profit, decimal hallProfit)
		{
			if (ServiceString != "Отсутствует связь с сервером.")
			{
				ServiceStringColor = Brushes.White;
				ServiceString = str;

				if (profit > 0)
				{
					ProfitStringColor = Brushes.Green;
				}
				else
				{
					ProfitStringColor = Brushes.Firebrick;
				}

				ProfitString = profit.ToString("+#0.00;-#0.00");

				if (profit == 0)
				{
					ProfitString = $"{profit:#0.00}";
				}

				// The corridor part is shown only for a positive corridor profit.
				if (hallProfit > 0)
				{
					HallString = " коридор ";
					HallProfitString = hallProfit.ToString("+#0.00;-#0.00");
				}
				else
				{
					HallString = string.Empty;
					HallProfitString = string.Empty;
				}
			}
		}

		/// <summary>
		/// Maps the win count to a label: 0 → X2, 1 → X4, 2 → X8, 3 → X16, and any other value →
		/// X2. Callers pass specialDealCounter itself, so the parameter and the field agree.
		/// </summary>
		private string GetBXName(int specialDealsCounter)
		{
			string result = "X2";

			if (specialDealsCounter == 1) result = "X4";
			else if (specialDealCounter == 2) result = "X8";
			else if (specialDealCounter == 3) result = "X16";

			return result;
		}

		/// <summary>
		/// The profit and corridor texts are cleared even when the message itself is held back by
		/// the no-connection state.
		/// </summary>
		private void SetSetviceInfoString(string str, Brush color)
		{
			if (ServiceString != "Отсутствует связь с сервером.")
			{
				ServiceStringColor = color;
				ServiceString = str;
			}

			ProfitString = string.Empty;
			HallString = string.Empty;
			HallProfitString = string.Empty;
		}

		/// <summary>
		/// Clears the status line only when it holds the no-connection message, so other messages
		/// survive a reconnect.
		/// </summary>
		private void ClearServiceInfoString()
		{
			if (ServiceString == "Отсутствует связь с сервером.")
			{
				ServiceString = string.Empty;
				ProfitString = string.Empty;
			}
		}

		/// <summary>
		/// Clears only one specific status message and leaves any other text in place.
		/// </summary>
		private void ClearServiceInfoString2()
		{
			if (ServiceString == "Для открытия сделки сумма в торгах должна быть меньше суммы в банке.")
			{
				ServiceString = string.Empty;
				ProfitString = string.Empty;
			}
		}

		/// <summary>
		/// Turns a click height into a fund rate on a background thread: rate = MaxValue -
		/// (MaxValue - MinValue) × y / actualHeight. For example, with the range 1.10 to 1.30, a
		/// height of 200 and y = 50, the rate is 1.25. Nothing happens unless canAddPoint is set.
		/// </summary>
		public void AddPoint(double y, double actualWidth, double actualHeight)
		{
			Thread t = new Thread(new ThreadStart(() =>
				{
					if (canAddPoint == true)
					{
						decimal fundMinValue = _fundBar.Min(i => i.Key);

						decimal fundMaxValue = _fundBar.Max(i => i.Key);

						double max = MaxValue;
						double min = MinValue;
						decimal range = fundMaxValue - fundMinValue;
						double halfOfRange = max - min;
						double widthOfCanvas = actualHeight;
						decimal currentY = Math.Round((decimal)(max - (halfOfRange * y / widthOfCanvas)), 4);

						// The rate is rounded to 4 places by default, 3 for fund 100 and 2 for
						// fund 1000. These are the same steps DrawFund uses.
						if (IsFund100)
						{
							currentY = Math.Round((decimal)(max - (halfOfRange * y / widthOfCanvas)), 3);
						}

						if (IsFund1000)
						{
							currentY = Math.Round((decimal)(max - (halfOfRange * y / widthOfCanvas)), 2);
						}

						CurrentCurrencyFund = currentY;

						// The bar is drawn as the chosen rate plus or minus a half-height of
						// 0.0025, 0.0003 or 0.0005 for fund 10, 100 or 1000.
						DispatchService.BeginInvoke(new Action(() =>
						{
							if (IsFund10)
							{
								_fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, currentY + 0.0025m);
								_fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, currentY - 0.0025m);
							}
							else
							if (IsFund100)
							{
								_fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, currentY + 0.0003m);
								_fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, currentY - 0.0003m);
							}
							else
							if (IsFund1000)
							{
								_fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, currentY + 0.0005m);
								_fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, currentY - 0.0005m);
							}
						}));
					}

				}));

			t.Start();

		}

		public void TradersFundIncoming()
		{
		}

        #endregion

        #region [. Open/close deal commands. ]

        #region [.Show input money window.]

        /// <summary>
        /// Each command is created on first access and cached, so bindings share one instance.
        /// </summary>
        public ICommand ShowInputMoneyWindow
        {
            get
            {
                if (showInputMoneyWindow == null)
                {
                    showInputMoneyWindow = new RelayCommand(
                          (param) => this.DoShowInputMoneyWindow()
                          , (param) => this.CanShowInputMoneyWindow);
                }
                return showInputMoneyWindow;
            }
        }

        private void DoShowInputMoneyWindow()
        {
        }

        /// <summary>
        /// Blocked while the bank is empty, any sequence runs, a deal is held or MaxBet is running.
        /// </summary>
        private bool CanShowInputMoneyWindow
        {
            get
            {
                return !((MoneyInBank <= 0) || startLine || stopLine || startDeal || isMaxBet);
            }
        }
		private RelayCommand showInputMoneyWindow;

		#endregion

		#region [.Close input window.]

			public ICommand CloseInputMoneyWindow
        {
            get
            {
                if (closeInputMoneyWindow == null)
                {
                    closeInputMoneyWindow = new RelayCommand(
                        (param) => this.DoCloseInputMoneyWindow((string)param)
                        , (param) => this.CanCloseInputMoneyWindow((string)param));
                }
                return closeInputMoneyWindow;
            }
        }

        /// <summary>
        /// CanCloseInputMoneyWindow has already checked that the text parses. The amount is capped
        /// at the bank, added to trading and mirrored into MoneyInDeal. For example, bank 200 and
        /// amount 80 leave trade 80, deal 80 and bank 120.
        /// </summary>
        private void DoCloseInputMoneyWindow(string amount)
        {
            DefaultInTrade = decimal.Parse(amount);

            if (DefaultInTrade > MoneyInBank)
                DefaultInTrade = MoneyInBank;

            MoneyInTrade += DefaultInTrade;
            MoneyInDeal = MoneyInTrade;
            MoneyInBank -= DefaultInTrade;

            SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);

				// Recomputed here as well because the MoneyInDeal setter is silent when the value
				// did not change.
				if (IsShoulder1)
				{
					MoneyInDealShoulder = MoneyInDeal * 1;
				}

				if (IsShoulder10)
				{
					MoneyInDealShoulder = MoneyInDeal * 10;
				}

				if (IsShoulder100)
				{
					MoneyInDealShoulder = MoneyInDeal * 100;
				}

                if (IsShoulder200)
                {
                    MoneyInDealShoulder = MoneyInDeal * 200;
                }

                if (IsShoulder400)
                {
                    MoneyInDealShoulder = MoneyInDeal * 400;
                }

                if (IsShoulder1000)
                {
                    MoneyInDealShoulder = MoneyInDeal * 1000;
                }

				if (IsHall1)
				{
					MoneyInHall = 0;
				}

				if (IsHall10)
				{
					MoneyInHall = MoneyInTrade * 0.1m;
				}

				if (IsHall50)
				{
					MoneyInHall = MoneyInTrade * 0.5m;
				}

				if (IsHall100)
				{
					MoneyInHall = MoneyInTrade;
				}

				SetInfoStringBottom(MoneyInHall);

            // Clears the bank-versus-trade message once the bank exceeds the deal amount.
            if (MoneyInBank > MoneyInDeal)
                ClearServiceInfoString2();
        }

        /// <summary>
        /// TryParse and DoCloseInputMoneyWindow's Parse both use the current culture's number
        /// format.
        /// </summary>
        private bool CanCloseInputMoneyWindow(string amount)
        {
            decimal result;
            if (!decimal.TryParse(amount, out result))
                return false;

            // The entered amount must parse as a decimal, or the command is disabled. Both
            // the amount and the money already in trade must be no more than half the bank. For
            // example, with a bank of 200, 80 is accepted but 120 is refused.
            return !((result > MoneyInBank / 2) ||
                    (MoneyInTrade > MoneyInBank / 2) ||
                    (MoneyInBank <= 0) || startLine || stopLine || startDeal || isMaxBet);
        }
		private RelayCommand closeInputMoneyWindow;

		#endregion

		#region [.Put money in Bank]

            public ICommand PutMoneyInBank
        {
            get
            {
                if (putMoneyInBank == null)
                {
                    putMoneyInBank = new RelayCommand(
                        (param) => this.DoPutMoneyInBank()
                        , (param) => this.CanPutMoneyInBank);
                }
                return putMoneyInBank;
            }
        }

        /// <summary>
        /// Moves all trading money back to the bank. Zeroing lastProfit also disables the special
        /// deals.
        /// </summary>
        private void DoPutMoneyInBank()
        {
            MoneyInBank += MoneyInTrade;
            MoneyInTrade = 0;
            MoneyInDeal = 0;
            lastProfit = 0;
            ClearServiceInfoString2();
        }

        private bool CanPutMoneyInBank
        {
            get
            {
                return !((MoneyInTrade == 0) || startLine || stopLine || startDeal || isMaxBet);
            }
        }
        private RelayCommand putMoneyInBank;

        #endregion

        #region [.Open deal.]

        public ICommand OpenDeal
        {
            get
            {
                if (openDeal == null)
                {
                    openDeal = new RelayCommand(
                        (param) => this.DoOpenDeal()
                        , (param) => this.CanOpenDeal);
                }
                return openDeal;
            }
        }

        /// <summary>
        /// Only arms the open sequence. The stake moves at Index 7 of UpdateModel, several ticks
        /// later. The marker pair starts at x = 8.
        /// </summary>
        private void DoOpenDeal()
        {
            OpenDealRate = 0;
            CloseDealRate = 0;
            Index = 0;
            list.Add(new KeyValuePair<int, decimal>(8, 0));
            list.Add(new KeyValuePair<int, decimal>(8, 1));

			// Leverage 1, 10 or 100 is taken from the else-if chain. Then 200, 400 and 1000 are
			// checked on their own, so any of them that is set overrides the earlier choice.
			if (IsShoulder1)
			{
				openDealShoulderValue = 1;
			}
			else
				if (IsShoulder10)
				{
					openDealShoulderValue = 10;
				}
				else
					if (IsShoulder100)
					{
						openDealShoulderValue = 100;
					}
					if (IsShoulder200)
					{
						openDealShoulderValue = 200;
					}
					if (IsShoulder400)
					{
						openDealShoulderValue = 400;
					}
					if (IsShoulder1000)
					{
						openDealShoulderValue = 1000;
					}

            // A new regular deal resets the special-deal win count, so only SpecialDeal is
            // available after it closes.
            specialDealCounter = 0;
            startLine = true;
        }

        /// <summary>
        /// Requires a positive deal amount covered by the bank, no held deal, an idle sequence
        /// counter, a time before 23:59 and no pending sync.
        /// </summary>
        private bool CanOpenDeal
        {
			get
			{
				return !isMaxBet &&
								MoneyInDeal > 0 &&
					   CurrentDealMoney == 0 &&
					   Index == 0 &&
					   !startLine &&
					   MoneyInBank >= 0 &&
					   canOpenDeal &&
					   !needSync &&
					   (MoneyInBank >= MoneyInDeal);
			}
        }
        private RelayCommand openDeal; 

        #endregion

        #region [.Close deal.]

        public ICommand CloseDeal
        {
            get
            {
                if (closeDeal == null)
                {
                    closeDeal = new RelayCommand(
                        (param) => this.DoCloseDeal()
                        , (param) => this.CanCloseDeal);
                }
                return closeDeal;
            }
        }
        
        /// <summary>
        /// Invoke waits, so the marker pair exists before stopLine is set. This also holds when
        /// UpdateModel calls it for the end-of-day close.
        /// </summary>
        private void DoCloseDeal()
        {
            DispatchService.Invoke(new Action(() =>
            {
                list.Add(new KeyValuePair<int, decimal>(8, 0));
			    list.Add(new KeyValuePair<int, decimal>(8, 1));
            }));
            
            stopLine = true;
        }

        /// <summary>
        /// Requires a held deal of positive value, an idle step counter and no pending sync.
        /// </summary>
        private bool CanCloseDeal
        {
			get
			{
				return CurrentDealMoney > 0 && Index == 0 && !stopLine && MoneyInBank >= 0 && !needSync;
			}
        }
        private RelayCommand closeDeal; 
        private RelayCommand openCloseDealEnter;

        #endregion

        #endregion

        #region [.Set settings.]

        #region [.Set currency type.]
        public ICommand SetIsUSD
        {
            get
            {
                if (setIsUSD == null)
                {
                    setIsUSD = new RelayCommand(
                        (param) => this.DoSetIsUSD()
                        , (param) => this.CanSetIsUSD);
                }
                return setIsUSD;
            }
        }

        /// <summary>
        /// Currency IDs are 1 to 5, matching the five commands. Switching rebuilds the chart
        /// through ChangeCurrencyModel, and is blocked while a deal is held or a sequence runs.
        /// </summary>
        private void DoSetIsUSD()
        {
            if (currencyType != 1)
            {
                currencyType = 1;
                ChangeCurrencyModel(currencyType);
            }
        }

        private bool CanSetIsUSD
        {
            get
            {
                return !((currencyType == 1) || startDeal || stopLine || startLine);
            }
        }
		private RelayCommand setIsUSD;

		#endregion

		#region [.Euro]
        public ICommand SetIsEUR
        {
            get
            {
                if (setIsEUR == null)
                {
                    setIsEUR = new RelayCommand(
                        (param) => this.DoSetIsEUR()
                        , (param) => this.CanSetIsEUR);
                }
                return setIsEUR;
            }
        }

        private void DoSetIsEUR()
        {
            if (currencyType != 2)
            {
                currencyType = 2;
                ChangeCurrencyModel(currencyType);
            }
        }

        private bool CanSetIsEUR
        {
            get
            {
                return !((currencyType == 2) || startDeal || stopLine || startLine);
            }
        }
		private RelayCommand setIsEUR;

		#endregion

		#region [.GBP]
        public ICommand SetIsGBP
        {
            get
            {
                if (setIsGBP == null)
                {
                    setIsGBP = new RelayCommand(
                        (param) => this.DoSetIsGBP()
                        , (param) => this.CanSetIsGBP);
                }
                return setIsGBP;
            }
        }

        private void DoSetIsGBP()
        {
            if (currencyType != 3)
            {
                currencyType = 3;
                ChangeCurrencyModel(currencyType);
            }
        }

        private bool CanSetIsGBP
        {
            get
            {
                return !((currencyType == 3) || startDeal || stopLine || startLine);
            }
        }
		private RelayCommand setIsGBP;

		#endregion

		#region [.JPY]
        public ICommand SetIsJPY
        {
            get
            {
                if (setIsJPY == null)
                {
                    setIsJPY = new RelayCommand(
                        (param) => this.DoSetIsJPY()
                        , (param) => this.CanSetIsJPY);
                }
                return setIsJPY;
            }
        }

        private void DoSetIsJPY()
        {
            if (currencyType != 4)
            {
                currencyType = 4;
                ChangeCurrencyModel(currencyType);
            }
        }

        private bool CanSetIsJPY
        {
            get
            {
                return !((currencyType == 4) || startDeal || stopLine || startLine);
            }
        }
		private RelayCommand setIsJPY;

		#endregion

		#region [.CNY]
        public ICommand SetIsCNY
        {
            get
            {
                if (setIsCNY == null)
                {
                    setIsCNY = new RelayCommand(
                        (param) => this.DoSetIsCNY()
                        , (param) => this.CanSetIsCNY);
                }
                return setIsCNY;
            }
        }

        private void DoSetIsCNY()
        {
            if (currencyType != 5)
            {
                currencyType = 5;
                ChangeCurrencyModel(currencyType);
            }
        }

        private bool CanSetIsCNY
        {
            get
            {
                return !((currencyType == 5) || startDeal || stopLine || startLine);
            }
        }
		private RelayCommand setIsCNY;

		#endregion

		#region [.Send balls]

        public ICommand SendBalls
        {
            get
            {
                if (sendBalls == null)
                {
                    sendBalls = new RelayCommand(
                        (param) => this.DoSendBalls()
                        , (param) => this.CanSendBalls);
                }
                return sendBalls;
            }
        }

        /// <summary>
        /// Zeroes the shown balls at once and starts the five-second window in which UpdateModel
        /// keeps the server value from restoring them.
        /// </summary>
        private void DoSendBalls()
        {
            Balls = 0;
            SendBallsToLorraRel();
        }

        /// <summary>
        /// Requires more than 50 balls and no send in the last five seconds.
        /// </summary>
        private bool CanSendBalls
        {
            get
            {
                return (Balls > 50) && canSendBalls;
            }
        }
		private RelayCommand sendBalls;

		#endregion

		#endregion

		#region [. Special deal commands.]

		#region [.Special deal.]

        public ICommand SpecialDeal
        {
            get
            {
                if (specialDeal == null)
                {
                    specialDeal = new RelayCommand(
                        (param) => this.DoSpecialDeal()
                        , (param) => this.CanSpecialDeal);
                }
                return specialDeal;
            }
        }

        /// <summary>
        /// Starts the special-deal sequence against the rate of the last regular close. The marker
        /// pair is added synchronously before specialDealOpen is set.
        /// </summary>
        private void DoSpecialDeal()
        {
            Index = 0;
			DispatchService.Invoke(new Action(() =>
			{
				list.Add(new KeyValuePair<int, decimal>(8, 0));
				list.Add(new KeyValuePair<int, decimal>(8, 1));
			}));
            specialDealOpen = true;
        }

        /// <summary>
        /// Available only right after a profitable regular close (counter 0), with money in the
        /// deal and no sync pending.
        /// </summary>
        private bool CanSpecialDeal
        {
            get
            {
                return !specialDealOpen && CloseDealRate > 0 && lastProfit > 0 && MoneyInDeal > 0 && !stopLine
                    && specialDealCounter == 0 && !needSync && canOpenDeal && MoneyInBank >= 0;
            }
        }
        private RelayCommand specialDeal;

        #endregion

        #region [.Special deal B4X.]

        public ICommand SpecialDealB4X
        {
            get
            {
                if (specialDealB4X == null)
                {
                    specialDealB4X = new RelayCommand(
                        (param) => this.DoSpecialDealB4X()
                        , (param) => this.CanSpecialDealB4X);
                }
                return specialDealB4X;
            }
        }

        /// <summary>
        /// Same body as DoSpecialDeal. The four special commands differ only in the counter value
        /// their CanExecute requires.
        /// </summary>
        private void DoSpecialDealB4X()
        {
            Index = 0;
			DispatchService.Invoke(new Action(() =>
			{
				list.Add(new KeyValuePair<int, decimal>(8, 0));
				list.Add(new KeyValuePair<int, decimal>(8, 1));
			}));

            specialDealOpen = true;
        }

        /// <summary>
        /// Enabled only after one special-deal win (counter 1).
        /// </summary>
        private bool CanSpecialDealB4X
        {
            get
            {
                return !specialDealOpen && CloseDealRate > 0 && lastProfit > 0 && MoneyInDeal > 0 && !stopLine
                    && specialDealCounter == 1 && !needSync && canOpenDeal && MoneyInBank >= 0;
            }
        }
        private RelayCommand specialDealB4X;

        #endregion

        #region [.Special deal B8X.]

        public ICommand SpecialDealB8X
        {
            get
            {
                if (specialDealB8X == null)
                {
                    specialDealB8X = new RelayCommand(
                        (param) => this.DoSpecialDealB8X()
                        , (param) => this.CanSpecialDealB8X);
                }
                return specialDealB8X;
            }
        }

        private void DoSpecialDealB8X()
        {
            Index = 0;
			DispatchService.Invoke(new Action(() =>
			{
				list.Add(new KeyValuePair<int, decimal>(8, 0));
				list.Add(new KeyValuePair<int, decimal>(8, 1));
			}));

            specialDealOpen = true;
        }

        /// <summary>
        /// Enabled only after two consecutive special-deal wins (counter 2).
        /// </summary>
        private bool CanSpecialDealB8X
        {
            get
            {
                return !specialDealOpen && CloseDealRate > 0 && lastProfit > 0 && MoneyInDeal > 0 && !stopLine
                    && specialDealCounter == 2 && !needSync && canOpenDeal && MoneyInBank >= 0;
            }
        }
        private RelayCommand specialDealB8X;

        #endregion

        #region [.Special deal B16X.]

        public ICommand SpecialDealB16X
        {
            get
            {
                if (specialDealB16X == null)
                {
                    specialDealB16X = new RelayCommand(
                        (param) => this.DoSpecialDealB16X()
                        , (param) => this.CanSpecialDealB16X);
                }
                return specialDealB16X;
            }
        }

        private void DoSpecialDealB16X()
        {
            Index = 0;
			DispatchService.Invoke(new Action(() =>
			{
				list.Add(new KeyValuePair<int, decimal>(8, 0));
				list.Add(new KeyValuePair<int, decimal>(8, 1));
			}));

            specialDealOpen = true;
        }

        /// <summary>
        /// Enabled only after three consecutive special-deal wins (counter 3).
        /// </summary>
        private bool CanSpecialDealB16X
        {
            get
            {
                return !specialDealOpen && CloseDealRate > 0 && lastProfit > 0 && MoneyInDeal > 0 && !stopLine
                    && specialDealCounter == 3 && !needSync && canOpenDeal && MoneyInBank >= 0;
            }
        }
        private RelayCommand specialDealB16X;

        #endregion

        #endregion

        #region [.Put money in fund.]

		#region [.Max Bet.]

        public ICommand MaxBet
        {
            get
            {
                if (maxBet == null)
                {
                    maxBet = new RelayCommand(
                        (param) => this.DoMaxBet()
                        , (param) => this.CanMaxBet);
                }
                return maxBet;
            }
        }

        private void DoMaxBet()
        {
            DrawMaxBet();
        }

        /// <summary>
        /// Requires nothing in trade, no held deal, a bank above both the deal amount and 3, and no
        /// pending sync.
        /// </summary>
        private bool CanMaxBet
        {
            get
            {
                return !isMaxBet &&
							MoneyInTrade == 0 &&
                            CurrentDealMoney == 0 &&
                            Index == 0 &&
                            !startLine &&
                            MoneyInBank >= 0 &&
                            canOpenDeal &&
                            !needSync &&
                            (MoneyInBank > MoneyInDeal) &&
                            (MoneyInBank > 3);
            }
        }
        private RelayCommand maxBet; 

        #endregion

		#region [.Put money in traders fund.]

		public ICommand PutMoneyInFund
		{
			get
			{
				if (putMoneyInFund == null)
				{
					putMoneyInFund = new RelayCommand(
						(param) => this.DoPutMoneyInFund()
						, (param) => this.CanPutMoneyInFund);
				}
				return putMoneyInFund;
			}
		}

		private void DoPutMoneyInFund()
		{
			TradersFundIncoming();
		}

		/// <summary>
		/// Requires at least 15 in the bank, no held deal, an idle sequence and no earlier deposit
		/// since the last close.
		/// </summary>
		private bool CanPutMoneyInFund
		{
			get
			{
				return 
					!isPutMoneyInFund &&			
					Index == 0 &&
					!startLine &&
					MoneyInBank >= 15 &&
					canOpenDeal &&
					!needSync &&
					CurrentDealMoney == 0;
			}
		}

		private RelayCommand putMoneyInFund;
		#endregion

		#endregion

		#region [.Private methods.]

		/// <summary>
		/// Recomputes the option enables from the bank. A fund level that lost its enable steps
		/// down one level at a time. For example, a bank of 50 with fund 1000 selected sets fund
		/// 100, and then fund 10. The corridor enables all reduce to bank &gt; 0, and with a bank
		/// of 0 a selected corridor steps down 100 → 50 → 10 → 1.
		/// </summary>
		private void SetShoulderFundHallEnables(decimal moneyInBank, decimal moneyInTrade)
        {
            if (moneyInBank > 1000)
            {
                IsFundEnable1000 = true;
            }
            else
                IsFundEnable1000 = false;

            if (moneyInBank > 100)
            {
                IsFundEnable100 = true;
            }
            else
            {
                IsFundEnable100 = false;
            }

            if (moneyInBank > 10)
            {
                IsFundEnable10 = true;
            }
            else
                IsFundEnable10 = false;

            IsFundEnable0 = true;

            if (!IsFundEnable1000 && IsFund1000)
            {
                IsFund100 = true;
            }

            if (!IsFundEnable100 && IsFund100)
            {
                IsFund10 = true;
            }

            if (!IsFundEnable10 && IsFund10)
            {
                IsFund0 = true;
            }


            if (moneyInBank > 0)
            {
                IsHallEnable100 = true;
            }
            else
                IsHallEnable100 = false;

            if (moneyInBank * 0.5m > 0)
            {
                IsHallEnable50 = true;
            }
            else
                IsHallEnable50 = false;

            if (moneyInBank * 0.1m > 0)
            {
                IsHallEnable10 = true;
            }
            else
                IsHallEnable10 = false;

            IsHallEnable1 = true;

            if (!IsHallEnable100 && IsHall100)
            {
                IsHall50 = true;
            }
            if (!IsHallEnable50 && IsHall50)
            {
                IsHall10 = true;
            }
            if (!IsHallEnable10 && IsHall10)
            {
                IsHall1 = true;
            }



            // Every leverage option stays enabled whatever the bank holds.
            IsShoulderEnable100 = true;
            IsShoulderEnable200 = true;
            IsShoulderEnable400 = true;
            IsShoulderEnable1000 = true;


        }

        /// <summary>
        /// Rebuilds a held deal from server data: the stake leaves the bank, trade is zeroed, and
        /// the units follow from amount × factor / buy rate. startDeal lets UpdateModel continue
        /// live tracking from the next tick.
        /// </summary>
        private void SetOpenDealUI(TraderOpenDeal traderOpenDeal)
        {
            dealID = traderOpenDeal.DealID;
            MoneyInBank -= traderOpenDeal.Amount;
            MoneyInTrade = 0;

            OpenDealMoney = traderOpenDeal.Amount;
            OpenDealRate = traderOpenDeal.BuyCurrencyRate;

            CurrentDealCurrency = Math.Round(traderOpenDeal.Amount * traderOpenDeal.Factor / OpenDealRate, 4);
            openDealShoulderValue = traderOpenDeal.Factor;

            startDeal = true;
            MoneyInDeal = 0;
            MoneyInDealShoulder = 0;

            DispatchService.BeginInvoke(new Action(() =>
             {
                 currentRateBar[0] = new KeyValuePair<decimal, decimal>(0.5m, Math.Round(OpenDealRate, 4));
                 currentRateBar[1] = new KeyValuePair<decimal, decimal>(0.5m, Math.Round(OpenDealRate, 4));
             }));
        }

        /// <summary>
        /// Moves only end 0 of the rate bar to the live rate. End 1 stays at the opening rate, so
        /// the bar spans open to current. Red means below the opening rate.
        /// </summary>
        private void DrawProfitIndicator()
        {
            DispatchService.BeginInvoke(new Action(() =>
                {
                    currentRateBar[0] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyRate);
                }));

            ProfitLineColor = OpenDealRate > CurrentCurrencyRate ? Brushes.Red : Brushes.Green;
        }

        /// <summary>
        /// The bar spans the reference closing rate to the live rate. Red means the special deal is
        /// currently losing.
        /// </summary>
        private void DrawSpecialProfitIndicator()
        {
            DispatchService.BeginInvoke(new Action(() =>
                {
                    currentRateBar[0] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyRate);
                    currentRateBar[1] = new KeyValuePair<decimal, decimal>(0.5m, CloseDealRate);

                }));

            ProfitLineColor = CloseDealRate > CurrentCurrencyRate ? Brushes.Red : Brushes.Green;
        }

        /// <summary>
        /// Copies the list off the UI thread, then shows it only when it has exactly three entries
        /// and no close is past step 4.
        /// </summary>
        private void DrawTradersTops()
        {
            Thread t = new Thread(new ThreadStart(() =>
            {
                IList<string> tempLastProfits = new List<string>(SpeedTraderGlobalValues.MaxProfits);

                DispatchService.Invoke(new Action(() =>
                {
					if (tempLastProfits != null)
						if (tempLastProfits.Count == 3 && !stopLine && Index < 5)
						{
							TopDayTrader = tempLastProfits[0];
							TopWeekTrader = tempLastProfits[1];
							TopMonthTrader = tempLastProfits[2];
						}
                }));
            }));
            t.Start();
        }

        /// <summary>
        /// Puts half the bank, rounded down, into trading on a background thread. For example, a
        /// bank of 301 gives a trade of 150 and leaves 151. It then steps the leverage through 1,
        /// 10 and 100 over about 1.6 seconds, ending at 100. isMaxBet keeps the other commands
        /// disabled meanwhile.
        /// </summary>
        private void DrawMaxBet()
        {
            Thread t = new Thread(new ThreadStart(() =>
                {
                    isMaxBet = true;
                    MoneyInTrade = Math.Floor(MoneyInBank / 2);
                    MoneyInDeal = MoneyInTrade;

                    MoneyInBank -= MoneyInTrade;

                    SetShoulderFundHallEnables(MoneyInBank, MoneyInTrade);

                    if (IsShoulder1)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 1;
                    }

                    if (IsShoulder10)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 10;
                    }

                    if (IsShoulder100)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 100;
                    }

                    if (IsShoulder200)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 200;
                    }

                    if (IsShoulder400)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 400;
                    }

                    if (IsShoulder1000)
                    {
                        MoneyInDealShoulder = MoneyInDeal * 1000;
                    }

                    if (IsHall1)
                    {
                        MoneyInHall = 0;
                    }

                    if (IsHall10)
                    {
                        MoneyInHall = MoneyInTrade * 0.1m;
                    }

                    if (IsHall50)
                    {
                        MoneyInHall = MoneyInTrade * 0.5m;
                    }

                    if (IsHall100)
                    {
                        MoneyInHall = MoneyInTrade;
                    }

                    SetInfoStringBottom(MoneyInHall);

                    Thread.Sleep(800);

                    IsShoulder1 = true;

                    Thread.Sleep(400);

                    IsShoulder10 = true;

                    Thread.Sleep(400);

                    IsShoulder100 = true;

                    isMaxBet = false;
                }));
            t.Start();
        }

		/// <summary>
		/// Rebuilds the bottom hint from scratch: at most one fund message, checked in the order
		/// 10, 100, 1000, followed by the corridor charge when it is positive.
		/// </summary>
		private void SetInfoStringBottom(decimal moneyInHall)
		{
			InfoStringBottom = string.Empty;

			if (IsFund10)
			{
				InfoStringBottom = "Вы инвестируете в трейдерский фонд, при открытии сделки с Вашего счета будет списано 10 р.";
			}
			else
				if (IsFund100)
				{
					InfoStringBottom = "Вы инвестируете в трейдерский фонд, при открытии сделки с Вашего счета будет списано 100 р.";
				}
				else
					if (IsFund1000)
					{
						InfoStringBottom = "Вы инвестируете в трейдерский фонд, при открытии сделки с Вашего счета будет списано 1000 р.";
					}
			if(moneyInHall > 0)
				InfoStringBottom += $"С вашего счета будет списано {moneyInHall} р за сужение коридора.";
		}

		#region [. Graph value manipulation.]

		/// <summary>
		/// Moves the marker pair to x = 7 - Index, read from the property and not from the
		/// argument, so step 0 is drawn at 7 and step 8 at -1. Invoke waits, so the marker is in
		/// place before the step logic continues. With anything other than two entries, a new pair
		/// is added.
		/// </summary>
		private void GetXDealLineBackword(int index)
        {

				if (list.Count == 2)
				{
					DispatchService.Invoke(new Action(() =>
					{
						list[0] = new KeyValuePair<int, decimal>(7 - Index, 0);
						list[1] = new KeyValuePair<int, decimal>(7 - Index, 1);
					}));
				}
				else
				{
					DispatchService.Invoke(new Action(() =>
					{
						list.Add(new KeyValuePair<int, decimal>(7 - Index, 0));
						list.Add(new KeyValuePair<int, decimal>(7 - Index, 1));
					}));
				}
           

        }
		#endregion


		#region [.Draws.]


		/// <summary>
		/// Colour of the live profit bar, set by the draw helpers and the close steps.
		/// </summary>
		public Brush ProfitLineColor
		{
			get { return profitLineColor; }
			set
			{
				if (value != profitLineColor)
				{
					profitLineColor = value;
					OnPropertyChanged("ProfitLineColor");
				}
			}
		}

		public Brush ServiceStringColor
		{
			get { return serviceStringColor; }
			set
			{
				if (value != serviceStringColor)
				{
					serviceStringColor = value;
					OnPropertyChanged("ServiceStringColor");
				}
			}
		}

		public Brush ProfitStringColor
		{
			get { return profitStringColor; }
			set
			{
				if (value != profitStringColor)
				{
					profitStringColor = value;
					OnPropertyChanged("ProfitStringColor");
				}
			}
		}

		private Brush profitLineColor;
		private Brush serviceStringColor;
		private Brush profitStringColor;

		/// <summary>
		/// Places the fund bar for the first true fund flag, in the order 0, 10, 100, 1000. With a
		/// midpoint of 1.2345 the centres are 1.2344 for fund 10, 1.233 for fund 100 (truncated
		/// after subtracting 0.001) and 1.23 for fund 1000. Any nonzero level enables clicking
		/// through canAddPoint.
		/// </summary>
		public void DrawFund()
		{
			if (IsFund0)
			{
				CurrentCurrencyFund = 0;

				DispatchService.BeginInvoke(new Action(() =>
					{
						_fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, 0);
						_fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, 0);
					}));
				
				canAddPoint = false;
				SetInfoStringBottom(MoneyInHall);
				return;
			}

            if (IsFund10)
            {
                CurrentCurrencyFund = (((decimal)MinValue + (decimal)MaxValue) / 2) - 0.0001m;

                DispatchService.BeginInvoke(new Action(() =>
                {
                    _fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyFund + 0.0025m);
                    _fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyFund - 0.0025m);
                }));
				
                canAddPoint = true;
                SetInfoStringBottom(MoneyInHall);
                return;
            }

            if (IsFund100)
            {
                CurrentCurrencyFund = Math.Truncate(1000 * ((((decimal)MinValue + (decimal)MaxValue) / 2) - 0.001m)) / 1000;

                DispatchService.BeginInvoke(new Action(() =>
                {
                    _fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyFund + 0.0003m);
                    _fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyFund - 0.0003m);
                }));
                
                canAddPoint = true;
                SetInfoStringBottom(MoneyInHall);
                return;
            }

            if (IsFund1000)
            {
                CurrentCurrencyFund = Math.Truncate(100 * (((decimal)MinValue + (decimal)MaxValue) / 2)) / 100;

                DispatchService.BeginInvoke(new Action(() =>
                {
                    _fundBar[0] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyFund + 0.0005m);
                    _fundBar[1] = new KeyValuePair<decimal, decimal>(0.5m, CurrentCurrencyFund - 0.0005m);
                }));
				
				canAddPoint = true;
                SetInfoStringBottom(MoneyInHall);
            }

        }

        /// <summary>
        /// Draws the corridor as two horizontal lines from x 0.055 to 0.99 around the chart
        /// midpoint. The half-widths are 0.0006, 0.0005 and 0.0004 for corridors 10, 50 and 100,
        /// and corridor 1 sets every line coordinate to 0. The charge in MoneyInHall is updated
        /// inside the same dispatcher callback, so it changes only when that callback runs.
        /// </summary>
        public void DrawHall()
        {
            if (IsHall1)
            {
                DispatchService.BeginInvoke(new Action(() =>
                {
                    hallLineBottom[0] = new KeyValuePair<decimal, decimal>(0m, 0);
                    hallLineBottom[1] = new KeyValuePair<decimal, decimal>(0m, 0);
                    hallLineTop[0] = new KeyValuePair<decimal, decimal>(0m, 0);
                    hallLineTop[1] = new KeyValuePair<decimal, decimal>(0m, 0);
                    MoneyInHall = 0;
                    SetInfoStringBottom(MoneyInHall);
                    CommandManager.InvalidateRequerySuggested();
                }));
                return;
            }

            if (IsHall10)
            {
                DispatchService.BeginInvoke(new Action(() =>
                {
                    hallLineBottom[0] = new KeyValuePair<decimal, decimal>(0.055m, (((decimal)MinValue + (decimal)MaxValue) / 2) - 0.0006m);
                    hallLineBottom[1] = new KeyValuePair<decimal, decimal>(0.99m, (((decimal)MinValue + (decimal)MaxValue) / 2) - 0.0006m);
                    hallLineTop[0] = new KeyValuePair<decimal, decimal>(0.055m, (((decimal)MinValue + (decimal)MaxValue) / 2) + 0.0006m);
                    hallLineTop[1] = new KeyValuePair<decimal, decimal>(0.99m, (((decimal)MinValue + (decimal)MaxValue) / 2) + 0.0006m);
                    MoneyInHall = MoneyInTrade * 0.1m;
                    SetInfoStringBottom(MoneyInHall);
                    CommandManager.InvalidateRequerySuggested();
                }));
                return;
            }

            if (IsHall50)
            {
                DispatchService.BeginInvoke(new Action(() =>
                {
                    hallLineBottom[0] = new KeyValuePair<decimal, decimal>(0.055m, (((decimal)MinValue + (decimal)MaxValue) / 2) - 0.0005m);
                    hallLineBottom[1] = new KeyValuePair<decimal, decimal>(0.99m, (((decimal)MinValue + (decimal)MaxValue) / 2) - 0.0005m);
                    hallLineTop[0] = new KeyValuePair<decimal, decimal>(0.055m, (((decimal)MinValue + (decimal)MaxValue) / 2) + 0.0005m);
                    hallLineTop[1] = new KeyValuePair<decimal, decimal>(0.99m, (((decimal)MinValue + (decimal)MaxValue) / 2) + 0.0005m);
                    MoneyInHall = MoneyInTrade * 0.5m;
                    SetInfoStringBottom(MoneyInHall);
                    CommandManager.InvalidateRequerySuggested();
                }));
                return;
            }

            if (IsHall100)
            {
                DispatchService.BeginInvoke(new Action(() =>
                {
                    hallLineBottom[0] = new KeyValuePair<decimal, decimal>(0.055m, (((decimal)MinValue + (decimal)MaxValue) / 2) - 0.0004m);
                    hallLineBottom[1] = new KeyValuePair<decimal, decimal>(0.99m, (((decimal)MinValue + (decimal)MaxValue) / 2) - 0.0004m);
                    hallLineTop[0] = new KeyValuePair<decimal, decimal>(0.055m, (((decimal)MinValue + (decimal)MaxValue) / 2) + 0.0004m);
                    hallLineTop[1] = new KeyValuePair<decimal, decimal>(0.99m, (((decimal)MinValue + (decimal)MaxValue) / 2) + 0.0004m);
                    MoneyInHall = MoneyInTrade;
                    SetInfoStringBottom(MoneyInHall);
                    CommandManager.InvalidateRequerySuggested();
                }));
            }

        }


		#endregion

        #endregion
    }
}
