/*
 * Shows the player's header (coin and red stone counts, name, id, level, VIP level and avatar) and
 * turns taps on the avatar, VIP badge, coin and red stone areas into the four public callback
 * fields. OnBind finds every widget by child path and must run before any setter, because the
 * setters write straight into the cached Text and Image fields it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Common;
using Game.Common.UI;
using Game.Common.FarmConfigData;

namespace Game.FarmModule
{
	public class UserView: BaseView
	{
		private Text m_textCoin;
		private Text m_textRedStone;
		private Text m_textName;
		private Text m_textId;
		private Text m_textLevel;
		private Text m_textVip;
		private Image m_imgIcon;
		private Transform _nodeTopMenu;
		private Transform _nodeBottomMenu;
		private Button _btnHome;
		private Button _btnShop;
		private Button _btnNotice;
		private Button _btnWareHouse;
        private bool _isBottomMenuTweening = false;
        private Transform _nodeNewEmail;
        private Transform _nodeNotice;
        private Text _labelNotice;
        private string _stringNotice;
		#region LOGIC
		public System.Action onUserHeadClick;
		public System.Action onUserVipClick;
		public System.Action onCoinAddClick;
		public System.Action onRedStoneAddClick;
		#endregion

		#region UI
		/// <summary>
		/// Each listener calls its action with ?.Invoke, so a tap does nothing until the owner
		/// assigns the matching field. The avatar object serves both as the head button and as the
		/// icon image.
		/// </summary>
		protected override void OnBind()
		{
			var btnUserHead = transform.Find("Head/IconMask/ImgIcon").GetComponent<Button>();
			btnUserHead.onClick.AddListener(()=>
			{
				onUserHeadClick?.Invoke();
			});

			var btnUserVip = transform.Find("Head/ImgVip").GetComponent<Button>();
			btnUserVip.onClick.AddListener(()=>
			{
				onUserVipClick?.Invoke();
			});

			var btnCoin = transform.Find("Coin").GetComponent<Button>();
			btnCoin.onClick.AddListener(()=>
			{
				onCoinAddClick?.Invoke();
			});

			var btnRedStone = transform.Find("RedStone").GetComponent<Button>();
			btnRedStone.onClick.AddListener(()=>
			{
				onRedStoneAddClick?.Invoke();
			});

			m_textCoin = transform.Find("Coin/TextValue").GetComponent<Text>();
			m_textRedStone = transform.Find("RedStone/TextValue").GetComponent<Text>();
			m_textName = transform.Find("Head/TextName").GetComponent<Text>();
			m_textLevel = transform.Find("Head/TextLevelValue").GetComponent<Text>();
			m_textId = transform.Find("Head/TextId").GetComponent<Text>();
			m_textVip = transform.Find("Head/ImgVip/Text").GetComponent<Text>();
			m_imgIcon = transform.Find("Head/IconMask/ImgIcon").GetComponent<Image>();
		}

		/// <summary>
		/// Counts are shown as plain integers with no digit grouping.
		/// </summary>
		public void SetCoin(int coin)
		{
			m_textCoin.text = coin.ToString();
		}

        public void SetRedStone(int count)
        {
            m_textRedStone.text = count.ToString();
        }

		public void SetName( string name)
		{
			m_textName.text = name;
		}

		public void SetId( string id )
		{
			m_textId.text = id;
		}

		/// <summary>
		/// Prefixes the number, e.g. level 12 shows Lv12.
		/// </summary>
		public void SetLevel( int level )
		{
			m_textLevel.text = string.Format("Lv{0}", level);
		}

		public void SetIcon( Sprite sprite )
		{
			m_imgIcon.sprite =  sprite;
		}

		/// <summary>
		/// Shows e.g. VIP:3 for vipLevel 3.
		/// </summary>
		public void SetVip(int vipLevel)
		{
			m_textVip.text = string.Format(string.Format("VIP:{0}", vipLevel));
		}
		#endregion  
	}
}
