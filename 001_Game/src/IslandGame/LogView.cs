/*
 * Event log panel in which each GameLog is a list of colored pieces, rendered as rich text by
 * LogItem rows in a grid list with the newest first. LogView keeps the log list, hands the same
 * reference to the list adapter, and redraws the widget after each change. It also moves the panel
 * between a shown and a hidden vertical position, both derived from its own height and its
 * parent's height, toggled by its BtnShow button.
 */
using Game.Common.UI;
using System.Collections.Generic;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Game.IslandGame
{
    public class GameLogPiece
    {
        public string log;
        public string color;
    }

    public class GameLog
    {
        public List<GameLogPiece> pieces = new List<GameLogPiece>();

        /// <summary>
        /// Wraps each piece in a Unity rich-text color tag: a piece with color #FF0000 and log Hi
        /// becomes &lt;color=#FF0000&gt;Hi&lt;/color&gt;. A log with no pieces gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for(int i = 0;i < pieces.Count; ++i)
            {
                var piece = pieces[i];
                sb.Append(string.Format("<color={0}>{1}</color>",piece.color,piece.log));
            }
            return sb.ToString();
        }
    }

    public class LogItem : DefaultUIListElement<GameLog>
    {
        private Text _label;
        public override void UpdateData(GameLog data)
        {
            // Shows the markup from GameLog.ToString, so the Text component needs rich text
            // enabled for the colors to render instead of raw tags.
            _label.text = data.ToString();
        }

        protected override void OnBind()
        {
            _label = transform.GetComponent<Text>();
        }
    }

    public class LogView
    {
        public Transform transform;
        private Transform _nodeLogContent;
        private ScrollRect _scrollViewLog;
        private UIGridListView<LogItem> _listWidget;
        private DefaultUIListAdapter<LogItem,GameLog> _listAdapter;
        private RectTransform _nodeLogViewRoot;
        private RectTransform _nodeLogViewRootParent;
        private UISwitchLayout _switchLogToggle;
        public LogView(Transform transform)
        {
            this.transform = transform;
            _scrollViewLog = this.transform.Find("ScrollView").GetComponent<ScrollRect>();
            _listWidget = new UIGridListView<LogItem>();
            // The list widget is driven through the MonoBehaviourAdapter on the ScrollView object.
            var mono = _scrollViewLog.transform.GetComponent<MonoBehaviourAdapter>();
            _listWidget.InitMonoAdapter(mono);
            _listAdapter = new DefaultUIListAdapter<LogItem, GameLog>();
            _listWidget.SetListAdapter(_listAdapter);
            _nodeLogContent = this.transform.Find("ScrollView/Content");
            _nodeLogViewRoot = this.transform as RectTransform;
            _nodeLogViewRootParent = this.transform.parent as RectTransform;
            _switchLogToggle = this.transform.Find("BtnShow").GetComponent<UISwitchLayout>();
            var btn = this.transform.Find("BtnShow").GetComponent<Button>();
            btn.onClick.AddListener(OnLogViewToggle);
            // Starts with no data; AddLog creates a list on first use.
            this.InitLogs();
        }

        private List<GameLog> _gameLogs = new List<GameLog>();
        public void OnScroll(Vector2 position)
        {

        }

        private bool _isScrollViewTouched = false;
        private bool _isScrollViewScrolling = false;
        private Vector2 _preContentPos = new Vector2();

        
        /// <summary>
        /// Stores logs by reference and gives the same list to the adapter, so inserts made in
        /// AddLog are seen by both the adapter and the caller.
        /// </summary>
        public void InitLogs(List<GameLog> logs = null)
        {
            _gameLogs = logs;
            _listAdapter.SetData(logs);
            _listWidget.Refresh();
        }

        public void AddLog(GameLog gameLog)
        {
            if (_gameLogs == null)
            {
                _gameLogs = new List<GameLog>();
                _listAdapter.SetData(_gameLogs);
            }
            // Inserted at index 0 so the newest entry comes first. While either scroll flag is set
            // the widget does a full Refresh; otherwise it does a Repaint.
            _gameLogs.Insert(0, gameLog);
            if (_isScrollViewTouched || _isScrollViewScrolling)
            {
                _listWidget.Refresh();
            }
            else
            {
                _listWidget.Repaint();
            }
        }

        public void ClearLogs()
        {
            // Clears in place, so the adapter, which holds the same list, sees it empty. When
            // there is no list, nothing is redrawn.
            if(_gameLogs != null)
            {
                _gameLogs.Clear();
                _listWidget.Repaint();
            }
        }

        /// <summary>
        /// Moves the panel without animation. For a parent 1000 high and a panel 300 high, the
        /// shown y is -500+150 = -350 and the hidden y is -500-150 = -650. activeIndex 0 marks
        /// shown and 1 marks hidden.
        /// </summary>
        public void SetLogViewVisible(bool visible)
        {
            if(visible)
            {
                _switchLogToggle.activeIndex = 0;
                Vector2 endPosition = new Vector2(0,-_nodeLogViewRootParent.rect.height*0.5f+_nodeLogViewRoot.rect.height*0.5f);
                _nodeLogViewRoot.localPosition = endPosition;
                
            }
            else
            {
                _switchLogToggle.activeIndex = 1;
                Vector2 endPosition = new Vector2(0, -_nodeLogViewRootParent.rect.height * 0.5f - _nodeLogViewRoot.rect.height * 0.5f);
                _nodeLogViewRoot.localPosition = endPosition;
            }
        }

        private void OnLogViewToggle()
        {
            // Treats the panel as shown when it is within 10 units of the shown y. With the
            // numbers above, any y above -360 hides the panel and anything lower shows it.
            if(_nodeLogViewRoot.localPosition.y > -_nodeLogViewRootParent.rect.height*0.5f+_nodeLogViewRoot.rect.height*0.5f-10)
            {
                this.HideLogView();
            }
            else
            {
                this.ShowLogView();
            }
        }

        public void ShowLogView()
        {
            // Kills a running slide without completing it, so a reversed toggle starts from the
            // current position and the old tween's OnComplete does not switch the toggle.
            DOTween.Kill(_nodeLogViewRoot, false);
            Vector3 endPosition = new Vector3(0, -_nodeLogViewRootParent.rect.height * 0.5f + _nodeLogViewRoot.rect.height * 0.5f);
            Vector3 curPosition = _nodeLogViewRoot.localPosition;
            var magnitude = (endPosition - curPosition).magnitude;
            // The panel moves at a constant 600 units per second: sliding from -650 to -350 takes
            // 0.5 s, and a half-finished slide takes proportionally less.
            var showTime = magnitude / 600;
            _nodeLogViewRoot.DOLocalMove(endPosition, showTime).OnComplete(() =>
            {
                _switchLogToggle.activeIndex = 0;
            });
        }

        public void HideLogView()
        {
            DOTween.Kill(_nodeLogViewRoot, false);
            Vector3 endPosition = new Vector3(0, -_nodeLogViewRootParent.rect.height * 0.5f - _nodeLogViewRoot.rect.height * 0.5f);
            Vector3 curPosition = _nodeLogViewRoot.localPosition;
            var magnitude = (endPosition - curPosition).magnitude;
            var showTime = magnitude / 600;
            _nodeLogViewRoot.DOLocalMove(endPosition, showTime).OnComplete(() =>
            {
                _switchLogToggle.activeIndex = 1;
            });
        }
    }
}
