using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Игровой автомат (SLotControl): внесенные деньги идут в кредиты
    /// </summary>
    public partial class Slot : Page, IEnterSummLotteryPage
    {
        public Slot()
        {
            InitializeComponent();
            slotControl.onExitButtonClick += slotControl_onExitButtonClick;
        }

        /// <summary>Выход из автомата</summary>
        public event Action onExitButtonClick;

        /// <summary>Кредиты автомата; запись добавляет внесенные деньги</summary>
        public int CurrentSumm
        {
            get { return slotControl.Credits; }
            set { slotControl.AddMoney(value); }
        }

        /// <summary>Остаток кредитов</summary>
        public int Balance
        {
            get { return slotControl.Credits; }
        }

        /// <summary>Барабаны стоят и удвоение не идет</summary>
        public bool IsFree
        {
            get { return slotControl.CurrentMode == SLotControl.GameMode.Wait; }
        }

        private void slotControl_onExitButtonClick()
        {
            var handler = onExitButtonClick;
            if (handler != null)
                handler();
        }
    }
}
