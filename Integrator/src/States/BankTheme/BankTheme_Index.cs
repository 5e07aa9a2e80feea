/*
 * Bank-theme index page that wires five page buttons to virtual handlers. Three handlers load an
 * item by a fixed id into Application.LastItem and open VELRELIN_Pages. One loads an item and
 * opens the page VELRELIN_EnterNumberFactory picks for it. Pay opens the VELRELIN main page and
 * leaves LastItem unchanged. The handlers can be overridden by a derived page.
 */
using System;

using Pages.BankTheme;

using pelranix;
using UI;

namespace Integrator.States.BankTheme
{
	public class BankTheme_Index : BaseIndexPageType<Pages.BankTheme.Index>
	{
		public BankTheme_Index(App app) : base(app)
		{
			this.Page.onCreditsButtonClick += this.Page_onCreditsButtonClick;
			this.Page.onFreeRequisitesButtonClick += this.Page_onFreeRequisitesButtonClick;
			this.Page.onMoneyTransferButtonClick += this.Page_onMoneyTransferButtonClick;
			this.Page.onPayButtonClick += this.Page_onPayButtonClick;
			this.Page.onVisaMastercardButtonClick += this.Page_onVisaMastercardButtonClick;
		}

		protected virtual void Page_onVisaMastercardButtonClick()
		{
			this.Application.LastItem = this.Application.UIDataLayerManager.GetItemById(6L);
			this.Application.CurrentPageType = new VELRELIN_Pages(this.Application);
		}

		protected virtual void Page_onPayButtonClick()
		{
			this.Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(this.Application);
		}

		protected virtual void Page_onMoneyTransferButtonClick()
		{
			this.Application.LastItem = this.Application.UIDataLayerManager.GetItemById(604L);
			this.Application.CurrentPageType = new VELRELIN_Pages(this.Application);
		}

		protected virtual void Page_onFreeRequisitesButtonClick()
		{
			// Unlike the other item buttons, this one goes straight to the number-entry page
			// chosen for the loaded item rather than to the pages list. The factory reads
			// LastItem, which is set just before it.
			this.Application.LastItem = this.Application.UIDataLayerManager.GetItemById(6999L);
			this.Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(this.Application.LastItem, this.Application);
		}

		protected virtual void Page_onCreditsButtonClick()
		{
			this.Application.LastItem = this.Application.UIDataLayerManager.GetItemById(600L);
			this.Application.CurrentPageType = new VELRELIN_Pages(this.Application);
		}

		#region Overrides of BasePageType

		public override void Handle()
		{
			// Handle replaces the index with a fresh instance only when the index is already the
			// current page. On any other current page it does nothing.
			if (Application.CurrentPageType is BankTheme_Index)
				Application.CurrentPageType = new BankTheme_Index(Application);
		}

		protected override void iiPage_onControlButtonClick(ControlButton obj)
		{
			// Only the index-offer control button is handled, and it opens the VELRELIN offer
			// page. Other control buttons are ignored.
			if (obj is VELRELINControlButton)
			{
				if (obj is VELRELINControlButton_IndexOffer)
				{
					Application.CurrentPageType = new VELRELIN_OfferPage(Application);
				}
			}
		}

		#endregion
	}
}
